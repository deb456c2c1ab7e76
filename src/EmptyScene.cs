/*
 * Counts down two seconds of frame time, then loads the scene named game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EmptyScene : MonoBehaviour
{
    private float timeEnter = 2f;

    void Update()
    {
        timeEnter -= Time.deltaTime;
        if (timeEnter <= 0)
        {
            SceneManager.LoadScene("game");
        }
    }
}
