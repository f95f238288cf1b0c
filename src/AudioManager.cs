/*
 * Keeps the sound setting, on until the player turns it off, in PlayerPrefs.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    public bool IsPlaySound
    {
        get { return PlayerPrefs.GetInt("IsPlaySound", 1) == 1; }
        set { PlayerPrefs.SetInt("IsPlaySound", value ? 1 : 0); }
    }

    private void Awake()
    {
        Instance = this;
    }
}
