/*
 * Runs the main play screen. OnEnter loads PlayerData from the JSON saved in PlayerPrefs, or
 * starts a new one, then rolls the market, rebuilds the land and warehouse views and fills every
 * status label. NextYear advances the age. Past maxAge it opens the end-of-life ad panel;
 * otherwise it rerolls the market, shifts land prices and rebuilds the lands. In both cases owned
 * lands past their tax start then pay out. The static playerData and marketItems are read by other
 * panels, and UpdateMoney totals depend on marketItems, so the market must be rolled before totals
 * are computed.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainGamePanel : BasePanel
{
    public MarketItemUI MarketItemUIPrefab;
    public Transform MarketItemRoot;

    public LandItem LandItemPrefab;
    public Transform landItemRoot;

    public OwnItemUI ownItemUIPrefab;
    public Transform ownItemRoot;

    /// <summary>
    /// Each list holds the instances spawned for one view, so the next rebuild can destroy them
    /// first.
    /// </summary>
    private List<GameObject> marketItemUIs = new List<GameObject>();
    private List<GameObject> ownItemUIs = new List<GameObject>();
    private List<GameObject> landItemObj = new List<GameObject>();

    /// <summary>
    /// Null until OnEnter runs; RecordTipPanel checks it for null before reading.
    /// </summary>
    public static PlayerData playerData;

    public Text currentAge;
    public Text currentCash;
    public Text currentTotleMoney;

    public Text LevelText;
    public Text ReputationText;
    public Text OfficialText;
    
    public Text adCount;
    private List<string> textInfos;

    /// <summary>
    /// 商店市场列表
    /// </summary>
    public static Dictionary<int, MarketItem> marketItems = new Dictionary<int, MarketItem>();

    public List<GameObject> page;
    public CurrencyEffect coinCurrencyEffect;

    /// <summary>
    /// Filled only by UpDataLandPrice with each owned land's price before that year's change;
    /// NextYear reads it to size land payouts.
    /// </summary>
    private Dictionary<int, double> lastYearPrice = new Dictionary<int, double>();
    private Sequence addMoneySequence;
    private Sequence ani;

    /// <summary>
    /// Picks six distinct shop rows without replacement. nums starts as indices 0..n-1 and each
    /// pick removes its index, so no ID repeats. With 10 rows, drawing index 3 first gives ID 1004
    /// and leaves nine indices. The table needs at least six rows, or nums[RandInt] is read on an
    /// empty list.
    /// </summary>
    public void GetRandomMarketItem()
    {
        List<int> nums = new List<int>();
        // Cleared first because Add throws on a key left from the previous roll.
        marketItems.Clear();
        if(marketItemUIs.Count>0)
        {
            foreach (var item in marketItemUIs)
            {
                Destroy(item);
            }
            marketItemUIs.Clear();
        }

        for (int i = 0; i < Table<shopItemData>.values.Count; i++)
        {
            nums.Add(i);
        }

        // Rebuilt on each roll; it collects the low or high message of items whose state is xuekui
        // or xuezhaun.
        textInfos = new List<string>();

        for (int i = 0; i < 6; i++)
        {
            int RandInt = Random.Range(0,nums.Count);
            MarketItem item = new MarketItem(Table<shopItemData>.Find(1001 + nums[RandInt]));
            marketItems.Add(item._shopItemData.ID, item);

            if (item.state== MarketItem.State.xuekui)
            {
                textInfos.Add(item._shopItemData.lowtext);
            }
            if(item.state == MarketItem.State.xuezhaun)
            {
                textInfos.Add(item._shopItemData.hightext);
            }

            var go = Instantiate(MarketItemUIPrefab.gameObject, MarketItemRoot);

            go.GetComponent<MarketItemUI>().SetInfo(item._shopItemData.ID,item._shopItemData.name, item.price);
            go.SetActive(true);
            marketItemUIs.Add(go);

            nums.RemoveAt(RandInt);

        }

        // Shows cash without animation and recomputes the total with the new prices.
        UpdateMoney(false);

        ShowMarketInfo();
    }

    /// <summary>
    /// Relies on textInfos from GetRandomMarketItem, so it must not run before the first roll.
    /// </summary>
    public void ShowMarketInfo()
    {
        if (textInfos.Count > 0)
            UIManager.ins.GetPanel<MarketTipPanel>().SetInfo(textInfos);
        else
            UIManager.ins.GetPanel<MarketTipPanel>().SetInfo("今年市场平稳");


        UIManager.ins.GetPanel<MarketTipPanel>().OnEnter();
    }

    /// <summary>
    /// Spawns one LandItem per LandTable row. SetParent with false keeps the prefab's local layout.
    /// </summary>
    public void InitLandItem()
    {
        foreach (var item in landItemObj)
        {
            Destroy(item);
        }
        landItemObj.Clear();

        foreach (var item in Table<LandTable>.values)
        {
            var go = Instantiate(LandItemPrefab.gameObject);
            go.GetComponent<LandItem>().InitLandItem(item.ID);
            go.SetActive(true);
            landItemObj.Add(go);
            go.transform.SetParent(landItemRoot,false);
        }
    }

    /// <summary>
    /// 刷新玩家仓库信息
    /// </summary>
    public void RefreshOwnItem()
    {
        // Destroys the old rows and builds one row per owned entry, then refreshes cash and
        // storage.
        if (ownItemUIs.Count > 0)
        {
            foreach (var item in ownItemUIs)
            {
                Destroy(item);
            }
            ownItemUIs.Clear();
        }

        foreach (var item in playerData.ownItems)
        {
            var go = Instantiate(ownItemUIPrefab.gameObject, ownItemRoot);
            go.GetComponent<OwnItemUI>().SetInfo(item.Value);
            go.SetActive(true);

            ownItemUIs.Add(go);
        }

        UpdateMoney(true);
        UpdateCangkuCount();
    }


    private void CloseBtnClick()
    { 
        OnExit();
    }

    /// <summary>
    /// Order matters: playerData must exist before GetRandomMarketItem, because that call ends in
    /// UpdateMoney. An unset or empty "GameData" key, which is what DeleteData writes, starts a new
    /// PlayerData.
    /// </summary>
    public override void OnEnter()
    {
        if (SoundControl.Instance.SoundOpen)
        {
            SoundControl.Instance.PlaySoundBG("bgm", 1);
        }

        string json = PlayerPrefs.GetString("GameData", string.Empty);
        if (!string.IsNullOrEmpty(json))
        {
            playerData = JsonConvert.DeserializeObject<PlayerData>(json);
        }
        else
        {
            playerData = new PlayerData();
        }

        GetRandomMarketItem();
        InitLandItem();
        currentAge.text = playerData.currentAge + "/" + playerData.maxAge;
        OnStart();
        UpdateOther();
        UpdateCangkuCount();
        RefreshOwnItem();
        ChangePage(0);
    }

    public override void OnExit()
    {
        OnEnd();
        SoundControl.Instance.StopBG();
    }

    /// <summary>
    /// On the age that passes maxAge only the ad panel opens, but the land payout loop below still
    /// runs for that year.
    /// </summary>
    public void NextYear()
    {
        playerData.currentAge++;
        if (playerData.currentAge > playerData.maxAge)
        {
            UIManager.ins.GetPanel<ADPanel>().SetInfo(ADPanel.RewardType.GoToKill70);
            UIManager.ins.GetPanel<ADPanel>().OnEnter();
        }
        else
        {
            currentAge.text = playerData.currentAge + "/" + playerData.maxAge;
            GetRandomMarketItem();
            UpDataLandPrice();
            InitLandItem();

            EventManager.Instance.checkingEventType = EventManager.EventType.ending;
        }

        if (playerData.ownLands.Count == 0)
            return;

        foreach (var item in playerData.ownLands.Keys)//遍历所有拥有的领地
        {
            var data = Table<LandTable>.Find(item);

            // A land pays each year once the age reaches buyAge + startTax; bought at 30 with
            // startTax 2, it pays from 32 on.
            if (playerData.currentAge >= playerData.ownLands[item].buyAge + data.startTax)
            {
                //加个特殊标记
                string specialText = string.Empty;

                if (data.specialEvent != null)
                {
                    specialText = specialText+ "\n" + data.specialEvent;

                    // specialID is "code:amount". Code 1000 raises warehouse capacity by amount,
                    // 999 only logs, and any other code is bought as an item ID in that amount at
                    // price 0.
                    var dp = data.specialID.Split(':');

                    if (dp[0].Equals("1000"))
                    {
                        playerData.maxMarketCount += int.Parse(dp[1]);
                        UpdateCangkuCount(true);
                    }
                    else if (dp[0].Equals("999"))
                    {
                        Debug.Log("暂无");
                    }
                    else
                    { 
                        playerData.Buy(int.Parse(dp[0]), 0, int.Parse(dp[1]));
                    }
                }

                // Payout is last year's price × hold × taxRate; a price of 1000, hold 0.5 and
                // taxRate 0.1 give 50.
                double price = lastYearPrice.TryGetValue(item) * playerData.ownLands[item].hold * data.taxRate;
                // c0 formats as currency with no decimals; only a "$" symbol is stripped.
                GameTip.ShowTip(data.name + "领地生产获得" + string.Format("{0:c0}", price).Replace("$", string.Empty) + specialText);
                // Rounded to a whole number through the "F0" string before it is added as decimal.
                playerData.cashMoney += decimal.Parse(price.ToString("F0"));
                UpdateMoney(true);
            }

        }
    }

    /// <summary>
    /// Assumes land IDs run from 2001 without gaps, one per landPrices entry. Each price is
    /// multiplied by 1 plus a random rate in [flowMin, flowMax] and then held at or above
    /// priceBaseLine × priceMinRate. A price of 1000 at rate -0.2 falls to 800; with a baseline of
    /// 1000 and minimum rate 0.9 it is raised to 900.
    /// </summary>
    private void UpDataLandPrice()
    {
        for (int i = 0; i < playerData.landPrices.Keys.Count; i++)
        {
            int id = 2001 + i;
            var data = Table<LandTable>.Find(id);
            //本期老地和新领地价格都走一遍
            float addRote = Random.Range((float)data.flowMin, (float)data.flowMax);

            foreach (var item in playerData.ownLands.Keys)//遍历所有拥有的领地
            {
                if (item == id)
                {
                    // Records the pre-change price of each owned land.
                    lastYearPrice[id] = playerData.landPrices[id];
                }
            }

            float newPrice = (float)playerData.landPrices[id] * (1 + addRote);
            newPrice = Mathf.Clamp(newPrice, data.priceBaseLine * (float)data.priceMinRate, float.MaxValue);

            playerData.landPrices[id] = newPrice;
        }
    }

    /// <summary>
    /// With addMoney the cash label counts up over one second from 80% of cash to cash, floored;
    /// 10000 counts from 8000. Otherwise the value is written directly. Either way the total is
    /// recomputed, and the peak and its age are updated when it is exceeded.
    /// </summary>
    public void UpdateMoney(bool addMoney = true)
    {
        float oldMoney = (float)playerData.cashMoney / 10f * 8f;
        float newMoney = (float)playerData.cashMoney;

        if (addMoney)
        {
            addMoneySequence = DOTween.Sequence();
            addMoneySequence.SetAutoKill(true);

            addMoneySequence.Append(DOTween.To((value) =>
            {
                double income = System.Math.Floor(value);
                currentCash.text = income.ToString("F0");
            }, oldMoney, newMoney, 1f));

            oldMoney = newMoney;
        }
        else
        {
            currentCash.text = playerData.cashMoney.ToString("F0");
        }

        playerData.SetTotleMoney(marketItems);
        // Peak wealth is compared after the total is recomputed.
        if (playerData.maxMoney < playerData.totleMoney)
        {
            playerData.maxMoney = playerData.totleMoney;
            playerData.maxMoneyAge = playerData.currentAge;
        }
        currentTotleMoney.text = playerData.totleMoney.ToString("F0");

        RecordManager.Instance.Check();
    }

    /// <summary>
    /// Type 1 animates reputation; any other value writes it directly.
    /// </summary>
    public void UpdateOther(int types = 0)
    {
        ani = DOTween.Sequence();
        ani.SetAutoKill(true);
        if (types == 1)
        {
          
            // Reputation counts up from 80% of its value.
            int minRepu = System.Convert.ToInt32(playerData.reputation * 0.8f);
            int newRepu = playerData.reputation;

            ani.Append(DOTween.To((value) =>
            {
                double income = System.Math.Floor(value);
                ReputationText.text = income.ToString();
            }, minRepu, newRepu, 1f));

            minRepu = newRepu;
        }
        else
        { ReputationText.text = playerData.reputation.ToString(); }
        LevelText.text = playerData.level.ToString();
        OfficialText.text = playerData.Official.ToString();
        adCount.text = "加钱(" + playerData.adCount + "/5)";

        // The button's parent stays visible unless adCount is exactly 5.
        adCount.transform.parent.gameObject.SetActive(playerData.adCount != 5);

        RecordManager.Instance.Check();
    }

    public Text StoreCount;
    Sequence mScoreSequence;
    /// <summary>
    /// The owned count sums itemNum over all warehouse entries and shows "(owned/capacity)". With
    /// addMarketNumber the capacity counts up over two seconds from 20 below its value while the
    /// owned count stays fixed.
    /// </summary>
    public void UpdateCangkuCount(bool addMarketNumber = false)
    {
        int ownCount = 0;
        foreach (var item in playerData.ownItems)
        {
            ownCount += item.Value.itemNum;
        }

        if (addMarketNumber)
        {
            int minCount = playerData.maxMarketCount - 20;
            int maxCount = playerData.maxMarketCount;

            mScoreSequence = DOTween.Sequence();
            mScoreSequence.SetAutoKill(true);
            mScoreSequence.Append(DOTween.To((value) =>
            {
                double income = System.Math.Floor(value);
                StoreCount.text = "(" + ownCount + "/" + income + ")";
            }, minCount, maxCount, 2f));

            minCount = maxCount;
        }
        else 
        {
            StoreCount.text = "(" + ownCount + "/" + playerData.maxMarketCount + ")";
        }

    }

    public void OpenAddMarketPanel()
    {
        AdManager.Event("show_marketAdd", string.Empty, string.Empty);
        UIManager.ins.GetPanel<BuyMarketPanel>().OnEnter();
    }

    public void OpenMiDaoPanel()
    {
        AdManager.Event("show_cheat", string.Empty, string.Empty);
        UIManager.ins.GetPanel<ADPanel>().SetInfo(ADPanel.RewardType.GoToKill);
        UIManager.ins.GetPanel<ADPanel>().OnEnter();
    }

    public void OpenAddMoneyPanel()
    {
        AdManager.Event("show_moneyAdd", string.Empty, string.Empty);
        UIManager.ins.GetPanel<ADPanel>().SetInfo(ADPanel.RewardType.GetCoin);
        UIManager.ins.GetPanel<ADPanel>().OnEnter();
    }

    public void OnAchievementBtnClick()
    {
        UIManager.ins.GetPanel<TaskPanel>().OnEnter();
    }

    /// <summary>
    /// The save is written only when the reward-ad callback runs.
    /// </summary>
    public void SaveData()
    {
        AdManager.Instance.ShowRewardAD(() =>
        {
            PlayerPrefs.SetString("GameData", JsonConvert.SerializeObject(playerData));
            GameTip.ShowTip("存档成功！");
        });
        
    }

    /// <summary>
    /// An empty string makes the next OnEnter start new data.
    /// </summary>
    public static void DeleteData()
    {
        PlayerPrefs.SetString("GameData", string.Empty);
    }

    /// <summary>
    /// Only the page at index stays active; an index outside the list hides every page.
    /// </summary>
    public void ChangePage(int index)
    {
        for (int i = 0; i < page.Count; i++)
        {
            page[i].SetActive(index==i);
        }
    }

    public void AddReputation()
    {
        UIManager.ins.GetPanel<ADPanel>().SetInfo(ADPanel.RewardType.UpReputation);
        UIManager.ins.GetPanel<ADPanel>().OnEnter();
    }

    private void Update()
    {
        // Game time grows by each frame's time while this panel's object is active.
        GameManager.Instance.YiGameTimer += Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.Space))
        {
            playerData.cashMoney += 1000000;
            UpdateMoney(true);
        }
    }
}
