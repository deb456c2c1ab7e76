/*
 * Scene singleton that shows or hides one hint object; Awake stores the latest instance.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public static Tutorial instance;

    public GameObject hint;

    private void Awake()
    {
        instance = this;
    }

    public void Show()
    {
        hint.SetActive(true);
    }

    public void Hide()
    {
        hint.SetActive(false);
    }
}
