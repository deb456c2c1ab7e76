/*
 * Holds the list of unit definitions that other code looks up by id, and makes it reachable
 * through a static instance set in Awake. In Start, any unit whose id has a PlayerPrefs value of 1
 * is unlocked for this session.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UnitInfo
{
    /// <summary>
    /// Key used for lookups, for the PlayerPrefs unlock flag and as the sprite name in the unit
    /// panel.
    /// </summary>
    public string id;
    public string prefab;
    public int group;
    public int health;
    public int damage;
    public float speedMove;
    public float attackRange;
    public float timeReload;
    public int cost;
    public string animationAttack;
    public int groupOrder;
    public bool isRange;
    public string bulletPrefab;
    /// <summary>
    /// Subtracted from both units' centre distance when testing attack range.
    /// </summary>
    public float thickness;
    public bool isBlock;
    public int costUnblock;
}

public class UnitInfoManager : MonoBehaviour
{ 
    public static UnitInfoManager instance;

    public List<UnitInfo> items;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        foreach (var item in items)
        {
            if(PlayerPrefs.GetInt(item.id, 0) == 1)
            {
                item.isBlock = false;
            }
        }
    }
}
