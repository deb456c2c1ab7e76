/*
 * Stores a level's unit layout as a ScriptableObject: a list of placements, each holding a
 * position, a rotation and a unit id.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UnitLevelData : ScriptableObject
{
    public List<UnitMapInfo> units = new List<UnitMapInfo>();
}

[System.Serializable]
public class UnitMapInfo
{
    public Vector3 pos;
    public Quaternion quaternion;
    public string id;

    public UnitMapInfo(Vector3 pos, Quaternion quaternion, string id)
    {
        this.pos = pos;
        this.quaternion = quaternion;
        this.id = id;
    }
}
