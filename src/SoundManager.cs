/*
 * Scene singleton that plays a one-shot clip found by name in clips, such as the units' "hit".
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource source;
    public List<AudioClip> clips;

    private void Awake()
    {
        instance = this;
    }

    public void Play(string name)
    {
        source.PlayOneShot(clips.Find(f => f.name == name));
    }
}
