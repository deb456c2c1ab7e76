/*
 * Tracks registered units and decides when a battle ends, paying level gold and advancing the
 * saved level on an offline win. Units enter the list through RegisterUnit and leave through
 * RemoveController, or in GetTarget once they are destroyed. GetTarget scans the same list for the
 * nearest unit of the opposite side. Update checks the outcome every three seconds until a win or
 * loss, then reports it to MenuManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleManager : MonoBehaviour
{
    public static BattleManager instance;

    private List<UnitController> unitList = new List<UnitController>();
    /// <summary>
    /// Starts at zero so the first check runs on the first Update, then counts down from three
    /// seconds.
    /// </summary>
    private float timeCheckEndBattle = 0;
    private bool isEnd = false;

    public GameObject prefabHideHit;

    public List<GameObject> bulletPrefabs;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {

    }

    void Update()
    {
        // Only a win or loss sets this flag; in the case with no units left, the GameMode check
        // prevents a repeat report.
        if (isEnd)
            return;

        timeCheckEndBattle -= Time.deltaTime;
        if (timeCheckEndBattle <= 0)
        {
            timeCheckEndBattle = 3f;

            CheckEndBattle();
        }
    }

    void CheckEndBattle()
    {
        bool isUserAlive = false;
        bool isEnemyAlive = false;
        for (int i = 0; i < unitList.Count; i++)
        {
            if (unitList[i].IsEnemy() == false)
            {
                isUserAlive = true;
            }
            else
            {
                isEnemyAlive = true;
            }
        }

        // User units alive with no enemies is a win; the reverse is a loss; no units on either
        // side while in game mode is a loss with the second flag set.
        if (isUserAlive && !isEnemyAlive)
        {
            isEnd = true;
            GameData.instance.SetGameMode(GameMode.end);

            bool isOnline = PlayerPrefs.GetInt("isOnline", 0) == 1;
            int goldChange = 0;
            if (!isOnline)
            {
                int curLevel = PlayerPrefs.GetInt("curLevel", 0);
                int isDoneLevel = PlayerPrefs.GetInt("level_done_" + curLevel, 0);
                // Gold is paid only on a level's first clear, tracked by a per-level level_done_
                // key; replays report zero gold.
                if (isDoneLevel == 0)
                {
                    LevelInfo levelInfo = LevelManager.instance.levels[curLevel];
                    goldChange = levelInfo.gold;
                    GameData.instance.ChangeGold(levelInfo.gold);

                    PlayerPrefs.SetInt("level_done_" + curLevel, 1);
                }

                curLevel++;
                // Wraps to level 0 after the last entry: with 5 entries in levelData, level 4
                // advances to 0.
                if (curLevel >= LevelManager.instance.levelData.Count)
                {
                    curLevel = 0;
                }
                PlayerPrefs.SetInt("curLevel", curLevel);
                PlayerPrefs.Save();
            }

            //user win
            MenuManager.instance.ShowResultBattle(true, false, goldChange);
        }
        else if (!isUserAlive && isEnemyAlive)
        {
            isEnd = true;
            GameData.instance.SetGameMode(GameMode.end);

            //user lose
            MenuManager.instance.ShowResultBattle(false, false, 0);
        }
        else if (!isUserAlive && !isEnemyAlive && GameData.instance.GetGameMode() == GameMode.game)
        {
            GameData.instance.SetGameMode(GameMode.end);
            //user lose
            MenuManager.instance.ShowResultBattle(false, true, 0);
        }
    }

    public void RegisterUnit(UnitController controller)
    {
        unitList.Add(controller);
    }

    public void StartBattle()
    {
        // Starts every UnitController found in the scene by search, not only the ones in unitList.
        UnitController[] units = GameObject.FindObjectsOfType<UnitController>();
        foreach (UnitController unit in units)
        {
            unit.StartBattle();
        }
    }

    public UnitController GetTarget(UnitController unitController)
    {
        // An enemy seeks user units and a user unit seeks enemies, because a unit matches when its
        // IsEnemy value differs from this flag.
        bool isFindUser = unitController.IsEnemy();

        UnitController target = null;
        float minDist = float.MaxValue;
        for (int i = 0; i < unitList.Count; i++)
        {
            // Destroyed units compare equal to null in Unity; each is removed in place, and i
            // steps back so the entry that shifts into its slot is not skipped.
            if (unitList[i] == null)
            {
                unitList.RemoveAt(i);
                i--;
                continue;
            }

            if (unitList[i].IsEnemy() != isFindUser)
            {
                float dist = Vector3.Distance(unitController.transform.position, unitList[i].transform.position);
                if (dist < minDist)
                {
                    minDist = dist;
                    target = unitList[i];
                }
            }
        }

        // Null when no unit of the opposite side remains.
        return target;
    }

    public void RemoveController(UnitController unitController)
    {
        unitList.Remove(unitController);
    }
}
