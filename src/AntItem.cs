/*
 * Drives one row of the ant shop panel, showing either an upgrade view or a locked view for the
 * ant bound through SetInfo. SetInfo stores the land-scoped id and the ant's parameters, then runs
 * every Update* refresher. UpdateInfo re-runs the same refreshers without rebinding. The button
 * listeners forward purchases, upgrades and rewarded-ad unlocks to the shared MainController
 * managers. After a successful purchase or upgrade they ask the ant popup to refresh, which feeds
 * fresh values back into these refreshers.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AntItem : BaseController
{
    [Header("Layer Object")]
    public GameObject UpgradeLayer;
    public GameObject LockedLayer;
    [Header("Upgrade Layer")]
    public Image Icon;
    public Text NameText;
    public Button ButtonUpgrade;
    public Button ButtonBuy;
    public Button ButtonBuyByWatchAd;
    public Text NumberAntText;
    public Text LevelUpgradeText;
    public Text SpeedCurrentText;
    public Text EarningCurrentText;
    public Text SpeedUpgradeText;
    public Text EarningUpgradeText;
    private Text UpgradeMoneyText;
    private Text BuyMoneyText;
    [Header("Locked Layer")]
    public Image IconBlack;
    public Button ButtonUnlockByMoney;
    public Button ButtonUnlockByAds;

    //Var
    [HideInInspector] public int AntLandId;
    /// <summary>
    /// Static ant parameters supplied by SetInfo; UpdateProgress and the ad-related refreshers read
    /// it, so it must be set before they run.
    /// </summary>
    [HideInInspector] public AntEntity.Param MyAnt;
    [HideInInspector] public int MaxSpeedLand;
    [HideInInspector] public int MaxEarningLand;

    private void Awake()
    {
        // Caches the label inside each price button once, so that UpdatePriceText can write to it
        // without searching the hierarchy on every refresh.
        UpgradeMoneyText = ButtonUpgrade.GetComponentInChildren<Text>();
        BuyMoneyText = ButtonBuy.GetComponentInChildren<Text>();
    }

    private void Start()
    {
        ButtonBuy.onClick.AddListener(() =>
        {
            // Buying and unlocking by money both go through BuyAnt, and the popup refreshes only
            // when that call reports success.
            if (BaseController.MainController.GameController.BuyAnt(AntLandId))
            {
                BaseController.MainController.PopupController.PopupAnt.RefreshInfo();
            }
        });
        ButtonUpgrade.onClick.AddListener(() =>
        {
            if (BaseController.MainController.AntUpgradeManager.UpgradeAnt(AntLandId))
            {
                BaseController.MainController.PopupController.PopupAnt.RefreshInfo();
            }
        });

        ButtonUnlockByMoney.onClick.AddListener(() =>
        {
            if (BaseController.MainController.GameController.BuyAnt(AntLandId))
            {
                BaseController.MainController.PopupController.PopupAnt.RefreshInfo();
            }
        });

        ButtonUnlockByAds.onClick.AddListener(() =>
        {
            // The purchase and analytics logging run only inside the reward callback, so they
            // happen after an ad has been watched.
            BaseController.MainController.AdController.ShowRewardAds(() =>
            {
                BaseController.MainController.GameController.BuyAntByWatchAd(AntLandId);
                BaseController.MainController.AnalyticController.LogEvent("reward_ads_by_" + ANALYTIC_EVENT.REWARD_ADS_TYPE.unlock_ant);
                BaseController.MainController.AnalyticController.LogEvent("ant_unlock_by_ads_" + AntLandId);
            }, null);
        });

        ButtonBuyByWatchAd.onClick.AddListener(() =>
        {
            BaseController.MainController.AdController.ShowRewardAds(() =>
            {
                BaseController.MainController.GameController.BuyAntByWatchAd(AntLandId);
                BaseController.MainController.PopupController.PopupAnt.RefreshInfo();
                BaseController.MainController.AnalyticController.LogEvent("reward_ads_by_" + ANALYTIC_EVENT.REWARD_ADS_TYPE.buy_ant);
                BaseController.MainController.AnalyticController.LogEvent("ant_buy_by_ads_" + AntLandId);
            }, null);
        });
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Upgrade()
    {
    }

    public void UpdatePriceText()
    {
        // A negative price from the upgrade manager marks a maxed-out ant; both prices below
        // follow the same rule.
        double priceUp = MainController.AntUpgradeManager.GetPriceUpgrade(AntLandId);
        double priceBuy = MainController.AntUpgradeManager.GetPriceBuy(AntLandId);

        if (priceUp < 0)
        {
            UpgradeMoneyText.text = "MAX";
            ButtonUpgrade.interactable = false;
        }
        else
        {
            UpgradeMoneyText.text = NumberFormatter.MinifyFormatSix(priceUp, true) + "";
            // The button is enabled only when the player's money covers the price. For example, a
            // price of 500 with 499 money disables it.
            if (priceUp <= BaseController.MainController.GameController.Money)
            {
                ButtonUpgrade.interactable = true;
            }
            else
            {
                ButtonUpgrade.interactable = false;
            }
        }

        if (priceBuy < 0)
        {
            BuyMoneyText.text = "MAX";
            ButtonBuy.interactable = false;
        }
        else
        {
            BuyMoneyText.text = NumberFormatter.MinifyFormatSix(priceBuy, true) + "";
            if (priceBuy <= BaseController.MainController.GameController.Money)
            {
                ButtonBuy.interactable = true;
            }
            else
            {
                ButtonBuy.interactable = false;
            }
        }
    }

    public void UpdateProgress()
    {
        AntEntity.Param entity = DataManager.Instance.GetAntParam(AntLandId);

        // Speed is stored as a fraction and shown as a percentage, so 0.25 is displayed as "25%".
        SpeedCurrentText.text = MainController.AntUpgradeManager.GetSpeedValueCurent(AntLandId) * 100 + "%";
        EarningCurrentText.text = "$" + NumberFormatter.MinifyFormatSix(MainController.AntUpgradeManager.GetEarningValueCurent(MyAnt.AntId), true);

        SpeedUpgradeText.text = "+" + MyAnt.SpeedPerUp * 100 + "%";
        EarningUpgradeText.text = "+$" + NumberFormatter.MinifyFormatSix(MainController.AntUpgradeManager.GetEarningValueUpgrade(MyAnt.AntId), true);
    }

    public void UpdateNumberAnt()
    {
        // Shows the owned count against a fixed cap of 30, for example "12/30".
        NumberAntText.text = BaseController.MainController.AntUpgradeManager.GetNumberAnt(AntLandId) + "/" + 30;
    }

    public void UpdateLevelText()
    {
        LevelUpgradeText.text = "Lvl " + MainController.AntUpgradeManager.GetLevelUpgrade(AntLandId) + "";
    }

    public void UpdateStateItem()
    {
        AntUpgradeData data = MainController.DataController.AntData[AntLandId];

        // An ant with zero owned copies counts as locked and shows only the locked layer.
        if (data.NumberAnt == 0)
        {
            UpgradeLayer.SetActive(false);
            LockedLayer.SetActive(true);
        }
        else
        {
            UpgradeLayer.SetActive(true);
            LockedLayer.SetActive(false);
        }
    }

    public void UpdateButtonWatchAdUnlockAnt()
    {
        // Looks at the previous ant id. When the id is 1 there is no predecessor, so the method
        // returns and leaves the ad button as it was.
        int idAntPre = MyAnt.AntId - 1;
        if (idAntPre == 0)
            return;
        AntUpgradeData dataPre = MainController.DataController.AntData[idAntPre];
        // A predecessor that belongs to another land does not gate this ant, so the button is left
        // untouched.
        if (dataPre.LandId != MyAnt.LandId)
            return;

        // The ad-unlock button appears once the previous ant on the same land has at least 10
        // copies. For example, 12 copies show it and 9 copies hide it.
        if (dataPre.NumberAnt >= 10)
        {
            ButtonUnlockByAds.gameObject.SetActive(true);
        }
        else
        {
            ButtonUnlockByAds.gameObject.SetActive(false);
        }
    }

    public void UpdateWatchAdToBuyAnt()
    {
        // Sets a waiting window of 5 seconds on land 1 and 10 seconds elsewhere, scaled by game
        // speed and profit. For example, land 2 with speed 2 and profit 1 gives 20.
        int timePrepare = MyAnt.LandId == 1 ? 5 : 10;
        timePrepare = timePrepare * MainController.GameController.GameSpeed * MainController.GameController.GameProfit;
        double price = MainController.AntUpgradeManager.GetPriceBuy(MyAnt.AntId);
        // The ad-buy path is considered only when the last-ad-buy check passes and the player
        // cannot currently afford the price.
        if (BaseController.MainController.AntUpgradeManager.CheckLastTimeBuyAntByWatchAd(MyAnt.AntId) && price > MainController.GameController.Money && price * 0 < MainController.GameController.Money)
        {
            // Once the ad button is showing it stays, so it does not flip back while money grows
            // within the window.
            if (ButtonBuyByWatchAd.gameObject.activeSelf)
                return;
            // Swaps in the ad button only when projected earnings over the window still fall
            // short. For example, 5/s × 20 + 100 money = 200, which is below a price of 300, so
            // the ad button shows.
            if (MainController.AntUpgradeManager.CalculateEarningGamePerSecond(false) * timePrepare + MainController.GameController.Money < price)
            {
                ButtonBuy.gameObject.SetActive(false);
                ButtonBuyByWatchAd.gameObject.SetActive(true);
            }
        }
        else
        {
            // In every other case the normal Buy button is restored.
            ButtonBuy.gameObject.SetActive(true);
            ButtonBuyByWatchAd.gameObject.SetActive(false);
        }
    }

    public void SetInfo(int antLandId, AntEntity.Param antInfo)
    {
        AntLandId = antLandId;
        MyAnt = antInfo;

        Icon.sprite = antInfo.Icon;
        NameText.text = antInfo.Name;

        IconBlack.sprite = antInfo.IconBlack;
        // The locked layer advertises the base buy price rather than the current price.
        ButtonUnlockByMoney.GetComponentInChildren<Text>(true).text = "$" + NumberFormatter.MinifyFormatSix(antInfo.PriceBuyBase, true);

        // Order matters only in that these all read AntLandId and MyAnt, which are assigned above.
        UpdateProgress();
        UpdatePriceText();
        UpdateNumberAnt();
        UpdateLevelText();
        UpdateStateItem();
        UpdateButtonWatchAdUnlockAnt();
        UpdateWatchAdToBuyAnt();
    }

    public void UpdateInfo()
    {
        UpdateProgress();
        UpdatePriceText();
        UpdateNumberAnt();
        UpdateLevelText();
        UpdateStateItem();
        UpdateButtonWatchAdUnlockAnt();
        UpdateWatchAdToBuyAnt();
    }
}
