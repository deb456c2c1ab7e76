using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelInfo
{
    public int gold = 100;
    public int money = 300;
    public int limit = 10;
}

/// <summary>
/// Scene singleton holding the offline levels: levels[i] and levelData[i] describe level i.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;

    public List<LevelInfo> levels;
    public List<UnitLevelData> levelData;

    private void Awake()
    {
        instance = this;
    }
}
