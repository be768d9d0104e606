/*
 * Drives a full-screen colour flash through a singleton that starts hidden. Show fades the image's
 * alpha up step by step, holds it, fades it back down, then hides the object again; a red flash
 * also plays a random death clip.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ColourBackground : MonoBehaviour {

    public static ColourBackground Instance;

    [SerializeField]
    private Image m_Image;

    [SerializeField]
    private AudioClip[] m_DeathAudioClips;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    public void Show(Color _Color, float _ChangeTime = 0.01f, float _LifeTime = 3.0f)
    {
        if (_Color == Color.red)
        {
            LevelManager.Play2DAudioClips(m_DeathAudioClips[Random.Range(0, m_DeathAudioClips.Length)], 1.0f);
        }
        // The caller's alpha is discarded, so every flash starts fully transparent.
        _Color.a = 0.0f;
        // The object must be active before StartCoroutine, because an inactive MonoBehaviour
        // cannot start coroutines.
        gameObject.SetActive(true);
        m_Image.color = _Color;
        StartCoroutine(ShowFunction(_ChangeTime, _LifeTime));
    }

    /// <summary>
    /// Alpha changes by _ChangeTime once per frame, not per second. At the default 0.01, each fade
    /// takes about 100 frames, so its length depends on the frame rate.
    /// </summary>
    IEnumerator ShowFunction(float _ChangeTime, float _LifeTime)
    {
        Color curColor = m_Image.color;
        while (m_Image.color.a < 1.0f)
        {
            curColor.a += _ChangeTime;
            m_Image.color = curColor;
            yield return null;
        }

        yield return new WaitForSeconds(_LifeTime);

        while (m_Image.color.a > 0)
        {
            curColor.a -= _ChangeTime;
            m_Image.color = curColor;
            yield return null;
        }
        gameObject.SetActive(false);
    }

}
