using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Jitsugyoka's market panel: cash, shares and a share price that wanders by itself and is moved
/// by ripples. The price moves by factors: a change of 0.05 multiplies it by e^0.05, about 5%.
/// </summary>
public class JitsuStockMarket : MonoBehaviour
{
    public TextMesh text;

    public float cash = 5f;
    public float price = 1f;

    // Largest random change of the price each tick, and the tick length in seconds.
    public float noise = 0.02f;
    public float tickTime = 0.25f;

    // A lasting trend shrinks by a factor e every trendTime seconds, so in all it moves the price
    // by trend times trendTime.
    public float trendTime = 2f;

    class Ripple
    {
        public float length;
        public float change;
        public float wave;
        public float time;
        public float applied;
    }

    List<Ripple> ripples = new List<Ripple>();
    float shares;
    float trend;
    float lastAdd;
    float tickPrice;
    float tickTimer;

    private void Start()
    {
        tickPrice = price;
        tickTimer = tickTime;
    }

    /// <summary>
    /// Over length seconds the price changes by an amount picked between minChange and maxChange,
    /// swinging up and down by up to wave on the way, the swing fading out by the end; trend is
    /// added to the lasting change per second, which then fades over trendTime. A bullet hit:
    /// (0.2, 0.06, 0.03, 0.04, 0); Jitsugyoka's death: (0.5, -1, -1, 1, -0.5); another's death:
    /// (0.5, 1/n, 1/n, 1, 0.5/n) for n others.
    /// </summary>
    public void AddRipple(float length, float minChange, float maxChange, float wave, float trend)
    {
        Ripple r = new Ripple();
        r.length = length;
        r.change = Random.Range(minChange, maxChange);
        r.wave = wave;
        ripples.Add(r);
        this.trend += trend;
    }

    private void Update()
    {
        if (FFF.PAUSE)
        {
            return;
        }
        float move = trend * Time.deltaTime;
        trend *= (float)System.Math.Exp(-Time.deltaTime / trendTime);
        for (int i = 0; i < ripples.Count; i++)
        {
            Ripple r = ripples[i];
            r.time += Time.deltaTime;
            float s = r.length > 0f ? Mathf.Clamp01(r.time / r.length) : 1f;
            // Three half swings that shrink to nothing as the ripple reaches its full change.
            float at = r.change * s + r.wave * Mathf.Sin(s * Mathf.PI * 3f) * (1f - s);
            move += at - r.applied;
            r.applied = at;
            if (s >= 1f)
            {
                ripples.RemoveAt(i);
                i--;
            }
        }
        tickTimer -= Time.deltaTime;
        bool tick = tickTimer <= 0f;
        if (tick)
        {
            tickTimer += tickTime;
            move += Random.Range(-noise, noise);
        }
        price *= (float)System.Math.Exp(move);
        if (tick)
        {
            lastAdd = price - tickPrice;
            tickPrice = price;
        }
        text.text = "Cash $" + cash.ToString("0.00")
            + "\nShares " + shares.ToString("0.00") + " ($" + SharesValue().ToString("0.00") + ")"
            + "\nPrice $" + price.ToString("0.00") + (lastAdd < 0f ? " " : " +") + lastAdd.ToString("0.00");
    }

    public float Cash()
    {
        return cash;
    }

    public float SharesValue()
    {
        return shares * price;
    }

    /// <summary>
    /// The change of the price over the last tick.
    /// </summary>
    public float LastAdd()
    {
        return lastAdd;
    }

    /// <summary>
    /// Spends up to amount of cash on shares at the current price.
    /// </summary>
    public void BuyShares(float amount)
    {
        float spent = Mathf.Min(amount, cash);
        cash -= spent;
        shares += spent / price;
    }

    /// <summary>
    /// Sells shares worth up to value at the current price.
    /// </summary>
    public void SellShares(float value)
    {
        float sold = Mathf.Min(value / price, shares);
        shares -= sold;
        cash += sold * price;
    }

    /// <summary>
    /// Pays amount from cash, selling shares for the shortfall when sellShares is set; pays
    /// nothing and returns false when the funds do not cover it.
    /// </summary>
    public bool SpendFunds(float amount, bool sellShares)
    {
        float funds = cash;
        if (sellShares)
        {
            funds += SharesValue();
        }
        if (funds < amount)
        {
            return false;
        }
        if (cash < amount)
        {
            SellShares(amount - cash);
        }
        cash = Mathf.Max(cash - amount, 0f);
        return true;
    }
}
