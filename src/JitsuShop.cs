using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Jitsugyoka's shop panel: a list of gear, each item an equipment code (type prefix plus tier
/// digit) with a price. While the shop is open, A buys the selected locked item if the market can
/// pay for it, selling shares for the shortfall.
/// </summary>
public class JitsuShop : MonoBehaviour
{
    [System.Serializable]
    public class Item
    {
        public string name;
        public string code;
        public float price;
        public bool unlocked;
    }

    public TextMesh text;

    public List<Item> items = new List<Item>
    {
        new Item { name = "Pistol", code = "GUN0", price = 4f },
        new Item { name = "Machine Gun", code = "GUN1", price = 8f },
        new Item { name = "Minigun", code = "GUN2", price = 14f },
        new Item { name = "Bomb", code = "BMB0", price = 3f },
        new Item { name = "Big Bomb", code = "BMB1", price = 7f },
        new Item { name = "Mega Bomb", code = "BMB2", price = 12f },
        new Item { name = "Rocket Boots", code = "MNV0", price = 3f },
        new Item { name = "Jetpack", code = "MNV1", price = 7f },
        new Item { name = "Jet Wings", code = "MNV2", price = 12f },
        new Item { name = "Angel Dia", code = "SPC0", price = 10f },
        new Item { name = "Cataclysm", code = "SPC1", price = 16f },
    };

    // Index 0 is listed at the bottom, so pushing the stick up raises the index.
    [HideInInspector]
    public int selected;

    Jitsugyoka jitsu;
    Fighter fighter;

    private void Start()
    {
        jitsu = GetComponentInParent<Jitsugyoka>();
        fighter = jitsu.GetComponent<Fighter>();
    }

    public void MoveCursor(bool up)
    {
        selected = Mathf.Clamp(selected + (up ? 1 : -1), 0, items.Count - 1);
    }

    private void Update()
    {
        if (FFF.PAUSE)
        {
            return;
        }
        // Jitsugyoka keeps showshop true only while it crouches with the shop open.
        if (jitsu.showshop && Controls.ButtonDown("A", fighter.player))
        {
            Buy(items[selected]);
        }
        string s = string.Empty;
        for (int i = items.Count - 1; i >= 0; i--)
        {
            s += (i == selected ? "> " : "  ") + items[i].name + "  "
                + (items[i].unlocked ? "OWNED" : "$" + items[i].price.ToString("0")) + "\n";
        }
        text.text = s;
    }

    /// <summary>
    /// The bought code replaces the equipped one of its type, since Jitsugyoka reads only the
    /// first entry of each type.
    /// </summary>
    void Buy(Item item)
    {
        if (item.unlocked || !jitsu.market.SpendFunds(item.price, true))
        {
            FTools.PlaySound("deny0", 0.4f);
            return;
        }
        string type = item.code.Substring(0, 3);
        item.unlocked = true;
        jitsu.equipment.RemoveAll(e => e.Contains(type));
        jitsu.equipment.Add(item.code);
        FTools.PlaySound("equip", 0.4f);
        jitsu.RefreshEquipment();
        jitsu.DisplayTitle("Bought " + item.name + "!");
    }
}
