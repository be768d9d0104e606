/*
 * Holds the level's audio clips behind a static instance assigned in Awake.
 */
using UnityEngine.UI;
using UnityEngine;

public class LevelAssetManager : MonoBehaviour
{
    public static LevelAssetManager Instance;
    public AudioClip[] g_AudioClips;
    void Awake()
    {
        Instance = this;
    }
}
