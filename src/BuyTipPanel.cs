/*
 * A purchase dialog for one item. SetInfo records the id and price, limits the amount by free bag
 * space and by how many the player can afford, and ties the slider to a share of that limit. Buy
 * passes the id, price and chosen count to playerData.Buy and closes; clicks during the closing
 * animation are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyTipPanel : BasePanel
{
    public Text nameText;
    public Image itemimage;
    public Text maxTipText;
    public Slider slider;
    public Text currentText;
    
    private int maxCount;
    private int currentCount;
    private decimal price;
    private int id;

    void Awake()
    {
    }

    private void OnEnable()
    {
    }

    public void CloseBtnClick()
    {
        this.OnExit();
    }
    

    public override void OnEnter()
    {
        OnStart();
    }

    public override void OnExit()
    {
        OnEnd();
    }

    public void SetInfo(Sprite image, string name, decimal _price, decimal ownCrash, int _id)
    {
        price = _price;
        id = _id;
        itemimage.sprite = image;
        itemimage.SetNativeSize();
        nameText.text = name;
        // Negative free space counts as none.
        int leftSpace = MainGamePanel.playerData.GetLeftSpace();
        if (leftSpace<0)
        {
            leftSpace = 0;
        }
        // E.g. 30 free slots, 1000 cash and a price of 40 give min(30, 25) = 25. Negative cash
        // gives a negative quotient, which is clamped to 0 below.
        maxCount = Mathf.Min(leftSpace,(int)(ownCrash / price));
        if (maxCount<0)
        {
            maxCount = 0;
        }
        currentCount = maxCount;
        currentText.text = currentCount.ToString();

        // With a full bag the slider is locked at 0, and the tip shows the bag capacity instead of
        // a buyable count.
        if (leftSpace <= 0)
        {
            maxTipText.text = "背包最多可容纳" + MainGamePanel.playerData.maxMarketCount + "个货物";
            slider.value = 0;
            slider.interactable = false;
            currentCount = 0;
            currentText.text = currentCount.ToString();
        }
        else
        {
            maxTipText.text = "最多可购买"+maxCount + "个" + name;

          
            if (maxCount == 0)
            {
                slider.interactable = false;
                slider.value = 0;
            }
            else
            {
                slider.interactable = true;
                slider.value = 2;
            }
        }

        slider.onValueChanged.RemoveAllListeners();
        slider.onValueChanged.AddListener((float values) =>
        {
            // The chosen count is maxCount times the slider value, truncated.
            currentCount = (int)(maxCount * values);
            currentText.text = currentCount.ToString();
        });
    }

    public void Buy()
    {
        if (Closing)
        {
            return;
        }

        MainGamePanel.playerData.Buy(id, price, currentCount);
        this.OnExit();
    }

    public override void OnEnter(params object[] args)
    {
       
    }
}
