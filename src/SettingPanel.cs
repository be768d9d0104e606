/*
 * Settings panel with a single sound switch. Each click flips SoundControl.SoundOpen, plays or
 * stops the background music to match, and redraws the switch images and labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPanel : BasePanel
{   
    public Image left;
    public Image right;
    public Sprite[] sprites;
    public Text[] settingTxt;
    public override void OnEnter()
    {
        OnStart();
        InitSettingInfo();
    }
    public override void OnExit()
    {
        OnEnd();   
    }
    public void OnCloseClick()
    {
        OnExit();
        
    }

    public void OnSettingClick()
    {
        SoundControl.Instance.SoundOpen=!SoundControl.Instance.SoundOpen;
        if (SoundControl.Instance.SoundOpen)
        {
            LevelSceneManager.Instance.g_BackgroundMusic.Play();
        }
        else
        {
            LevelSceneManager.Instance.g_BackgroundMusic.Stop();
        }   
        InitSettingInfo();
    }

    void InitSettingInfo()
    {
        // The two sprites swap between the left and right halves, and only the label on the active
        // side is filled in.
        if(SoundControl.Instance.SoundOpen)
        {
            left.sprite = sprites[0];
            right.sprite = sprites[1];
            settingTxt[0].text = "开";
            settingTxt[1].text = string.Empty;
        }
        else
        {
            left.sprite = sprites[1];
            right.sprite = sprites[0];
            settingTxt[0].text = string.Empty;
            settingTxt[1].text = "关";
        }
    }
}
