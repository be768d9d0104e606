/*
 * Plays one-shot effects and a looping background track on the GameObject this component is
 * attached to. Each effect gets its own new AudioSource, loaded asynchronously from Sounds/
 * through ResourceManager.LoadRes, and is tracked in audioSources. Update destroys those sources
 * once they stop playing. The background track uses the separate BG source, which Update never
 * touches; PlaySoundBG replaces it and StopBG removes it. The on/off switch lives in PlayerPrefs
 * and is checked only when a sound starts, so turning it off does not stop sounds already playing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundControl : MonoBehaviour
{

    private static SoundControl _instance;
    private AudioSource BG;

    private List<AudioSource> audioSources = new List<AudioSource>();
    public static SoundControl Instance
    {
        get
        {//如果一开始没有实例，就自己赋值上物体脚本列表里SoundControl这个控制脚本
            if (_instance == null)
                _instance = GameObject.Find("Scripts").GetComponent<SoundControl>();
            return _instance;
        }
    }

    //得到声音开关状态
    public bool SoundOpen
    {
        get
        {
            // The value is stored as bool.ToString() text, so "True" or "False"; a missing key
            // defaults to on.
            if (PlayerPrefs.GetString("SoundIsOn", "True") == "True")
                return true;
            else
                return false;
        }
        set
        {
            PlayerPrefs.SetString("SoundIsOn", value.ToString());
        }
    }
    //播放一个音效，_pitch控制速度，默认1f就是原速
    public void PlaySound(string s, float _pitch = 1f)
    {
        if (!SoundOpen)
            return;

        // The clip arrives in args[0] through the callback, so playback may begin after this
        // method has returned.
        ResourceManager.LoadRes("Sounds/" + s, (args) =>
         {
             //加载资源
             AudioClip clip = args[0] as AudioClip;

             //播放一个音效也是挂载一个clip上去
             AudioSource A = gameObject.AddComponent<AudioSource>();
             audioSources.Add(A);
             A.clip = clip;
             A.volume = 0.5f;
             A.pitch = _pitch;
             A.Play();
         });
    }
    //专门用来播放UI音效，因为UI的时间不受速度的影响，即如果播放UI音效的时候加速了时间，音效的时间就会变短
    public void PlaySoundUI(string s, float _pitch = 1f)
    {
        if (!SoundOpen)
            return;

        ResourceManager.LoadRes("Sounds/" + s, (args) =>
         {
             //加载资源
             AudioClip clip = args[0] as AudioClip;

             //播放一个音效也是挂载一个clip上去
             AudioSource A = gameObject.AddComponent<AudioSource>();
             audioSources.Add(A);
             A.clip = clip;
             A.volume = 0.5f;
             A.pitch = _pitch; //UI的播放速度，1f它就是原速 
             A.Play();
         });
    }
    public void StopSound(string s)
    {
        // Clip names must match exactly. Stopped sources no longer report isPlaying, so Update
        // destroys them on a later frame.
        for (int i = 0; i < audioSources.Count; i++)
        {
            if (audioSources[i].clip.name.Equals(s))
            {
                audioSources[i].Stop();
            }
        }
    }
    //背景音乐的播放，新的一个来了旧的就得被覆盖
    public void PlaySoundBG(string s, float _pitch = 1f)
    {
        if (!SoundOpen)
            return;

        // The old BG source is destroyed before the new clip loads, so the two tracks never
        // overlap.
        if (BG != null)
        {
            StopBG();
        }

        ResourceManager.LoadRes("Sounds/" + s, (args) =>
        {
            AudioClip clip = args[0] as AudioClip;
            // A new component is added each time. BG is kept out of audioSources so that Update
            // does not destroy a looping track.
            BG = gameObject.AddComponent<AudioSource>();
            BG.loop = true;
            BG.clip = clip;
            BG.pitch = _pitch;
            BG.Play();
        });
    }

    /// <summary>
    /// 设置背景音乐的播放速度
    /// </summary>
    /// <param name="_pitch"></param>
    public void SetBGPitch(float _pitch = 0f)
    {
        // Does nothing when no background source exists.
        if (BG == null)
            return;
        BG.pitch = _pitch;
    }
    //停止背景音乐播放
    public void StopBG()
    {
        Destroy(BG);
    }

    AudioSource needToDestroy;//这个每一遍都有new的对象，所以需要得到它的实例,不能再new一遍
    private void Update()
    {
        for (int i = 0; i < audioSources.Count; i++)
        {
            needToDestroy = audioSources[i];
            if (!needToDestroy.isPlaying)
            {
                audioSources.Remove(needToDestroy);
                Destroy(needToDestroy);
            }
        }
    }

}
