using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeper of the match, placed by the host in the character-select scene (with stageScene set) and
/// in each stage scene (stageScene empty). In character select it loads the stage once CharSelect
/// has handed the names on; on a stage it runs prematch, pause, clock, blast zone, deaths,
/// respawns and the win. Its statics are read everywhere.
/// </summary>
public class FFF : MonoBehaviour
{
    public static bool PAUSE;
    public static bool PREMATCH;
    public static bool WIN;

    // Chosen characters by player number, slot 0 unused; null until character select hands them on.
    public static string[] charNames;
    // Player tags by player number, slot 0 unused.
    public static string[] tags = { "", "", "", "", "" };
    // Lives left by player number, slot 0 unused.
    public static int[] lives = new int[5];
    public static bool use_timer;
    // Seconds left on the clock.
    public static float match_timer;

    static FFF inst;
    // Real seconds the game stays frozen.
    static float freeze;

    // On the character-select FFF: the stage scene to load when character select ends. Empty on a
    // stage.
    public string stageScene = string.Empty;
    // Corners of the blast zone: a fighter outside this box dies.
    public Vector2 blastZoneMin = new Vector2(-40f, -25f);
    public Vector2 blastZoneMax = new Vector2(40f, 35f);
    // Where a fighter comes back after a death, above the stage.
    public Vector2 respawnPoint = new Vector2(0f, 8f);
    public float prematchTime = 2f;
    // Seconds between a death and the respawn.
    public float respawnTime = 2f;
    // Seconds between the win and the return to character select.
    public float returnTime = 5f;

    List<Fighter> respawning = new List<Fighter>();
    float prematchTimer;
    bool leaving;

    void Awake()
    {
        inst = this;
    }

    /// <summary>
    /// Sets the match up in Start, once the host has set the fields.
    /// </summary>
    void Start()
    {
        PAUSE = false;
        freeze = 0f;
        Time.timeScale = 1f;
        if (stageScene.Length > 0)
        {
            return;
        }
        WIN = false;
        PREMATCH = true;
        prematchTimer = prematchTime;
        for (int p = 1; p < lives.Length; p++)
        {
            lives[p] = JoystickManager.PlayerActive(p) ? CharSelect.stocks : 0;
        }
        // CharSelect.time is in minutes, -1 for no clock.
        use_timer = CharSelect.time > 0;
        match_timer = use_timer ? CharSelect.time * 60f : 0f;
    }

    /// <summary>
    /// The game stops for that many real seconds; a longer freeze already running wins.
    /// </summary>
    public static void ScreenFreeze(float seconds)
    {
        freeze = Mathf.Max(freeze, seconds);
        if (inst != null)
        {
            Time.timeScale = 0f;
        }
    }

    /// <summary>
    /// Called by Fighter.Die: one life less, then a respawn, or the win when one player alone is
    /// left.
    /// </summary>
    public static void Death(Fighter f)
    {
        lives[f.player] = Mathf.Max(0, lives[f.player] - 1);
        if (inst == null || WIN)
        {
            return;
        }
        if (lives[f.player] > 0)
        {
            inst.respawning.Add(f);
            return;
        }
        int left = 0;
        int last = 0;
        for (int p = 1; p < lives.Length; p++)
        {
            if (lives[p] > 0)
            {
                left++;
                last = p;
            }
        }
        if (left == 1)
        {
            inst.Win(last);
        }
    }

    void Update()
    {
        // Pause and freeze both stop the game; it runs again only when neither holds.
        Time.timeScale = (PAUSE || freeze > 0f) ? 0f : 1f;
        freeze -= Time.unscaledDeltaTime;

        if (stageScene.Length > 0)
        {
            // Deactivating CharSelect ends character select; the names were handed on just before.
            if (!leaving && CharSelect.inst != null && !CharSelect.inst.gameObject.activeSelf)
            {
                leaving = true;
                LoadingScreen.LoadScene(stageScene);
            }
            return;
        }

        if (!WIN && Controls.ButtonDownAny("Start"))
        {
            PAUSE = !PAUSE;
            Time.timeScale = (PAUSE || freeze > 0f) ? 0f : 1f;
        }
        if (PAUSE || WIN)
        {
            return;
        }
        if (PREMATCH)
        {
            prematchTimer -= Time.deltaTime;
            PREMATCH = prematchTimer > 0f;
            return;
        }

        if (use_timer)
        {
            match_timer -= Time.deltaTime;
            if (match_timer <= 0f)
            {
                match_timer = 0f;
                TimeUp();
                return;
            }
        }

        if (Fighter.ALL_FIGHTERS != null)
        {
            for (int i = 0; i < Fighter.ALL_FIGHTERS.Count; i++)
            {
                Fighter f = Fighter.ALL_FIGHTERS[i];
                if (f != null && f.gameObject.activeInHierarchy && OutsideBlastZone(f.transform.position))
                {
                    f.Die();
                }
            }
        }

        for (int i = 0; i < respawning.Count; i++)
        {
            Fighter f = respawning[i];
            if (f == null)
            {
                respawning.RemoveAt(i);
                i--;
                continue;
            }
            f.timeDead += Time.deltaTime;
            if (f.timeDead >= respawnTime)
            {
                respawning.RemoveAt(i);
                i--;
                f.transform.position = new Vector3(respawnPoint.x, respawnPoint.y, f.transform.position.z);
                f.gameObject.SetActive(true);
                f.Spawn();
            }
        }
    }

    void OnDisable()
    {
        // Leaving the scene ends any pause or freeze, so the next scene runs.
        PAUSE = false;
        freeze = 0f;
        Time.timeScale = 1f;
    }

    bool OutsideBlastZone(Vector2 p)
    {
        return p.x < blastZoneMin.x || p.x > blastZoneMax.x || p.y < blastZoneMin.y || p.y > blastZoneMax.y;
    }

    /// <summary>
    /// The clock ran out: most lives wins, then least damage.
    /// </summary>
    void TimeUp()
    {
        Fighter best = null;
        foreach (Fighter f in Fighter.ALL_FIGHTERS)
        {
            if (f == null)
            {
                continue;
            }
            if (best == null || lives[f.player] > lives[best.player]
                || (lives[f.player] == lives[best.player] && f.damage < best.damage))
            {
                best = f;
            }
        }
        if (best != null)
        {
            Win(best.player);
        }
    }

    void Win(int player)
    {
        WIN = true;
        if (WinnerText.inst != null)
        {
            WinnerText.inst.StartCoroutine(WinnerText.inst.DoWin(FighterName(player)));
        }
        StartCoroutine(ReturnToSelect());
    }

    /// <summary>
    /// The name picked in character select, else the fighter's move set.
    /// </summary>
    string FighterName(int player)
    {
        if (charNames != null && charNames.Length > player && !string.IsNullOrEmpty(charNames[player]))
        {
            return charNames[player];
        }
        foreach (Fighter f in Fighter.ALL_FIGHTERS)
        {
            if (f != null && f.player == player)
            {
                return f.GetComponent<MoveSet>().GetType().Name;
            }
        }
        return "P" + player;
    }

    IEnumerator ReturnToSelect()
    {
        yield return new WaitForSeconds(returnTime);
        // The players stay joined for the next match.
        ResetControllers.DONTRESET = true;
        LoadingScreen.LoadScene("CharacterSelect");
    }
}
