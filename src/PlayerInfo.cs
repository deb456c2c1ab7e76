using UnityEngine;

/// <summary>
/// One player of an online match and whether it has sent that it is ready.
/// </summary>
public class PlayerInfo : MonoBehaviour
{
    public string userId;
    public bool isReady;
}
