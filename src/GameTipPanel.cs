/*
 * Shows a city's icon, name and description for the land ID passed as args[0]. The panel opens
 * first, then ShowInfo fills it from LandTable and the sprite stored under that ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTipPanel : BasePanel {
    public Image cityIcon;
    public Text cityName;
    public Text cityInfo;
    private int ID;
    public override void SetInfomation (object[] args) {
        OnStart (null);
        ID = (int) args[0];
        ShowInfo ();
    }
    public override void OnExit () {
        OnEnd (null);
    }
    private void ShowInfo () {
        LandTable temp = Table<LandTable>.Find (ID);
        cityIcon.sprite = Resources.Load<Sprite> ("Sprite/CityName/" + ID);
        // Resizes the image to the sprite's own pixel size so differently sized name sprites are
        // not stretched.
        cityIcon.SetNativeSize ();
        cityName.text = temp.name;
        cityInfo.text = temp.desc;
    }
}
