using UnityEngine;

public class LocationManager : MonoBehaviour
{
    public static LocationManager instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Where the current location lies; level layouts are shifted by it.
    /// </summary>
    public Vector3 GetOffset()
    {
        return transform.position;
    }
}
