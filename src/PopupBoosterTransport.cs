/*
 * Shows the reward from a caught booster and grants it once the player picks a collect button.
 * Show(id) loads the booster parameters, stores them in _booster and _boosterType, shows the
 * matching icon and fills in the texts. For gem boosters it also rolls _gemRandom. The button
 * handlers in Start then play an ad and call CallBooster with the stored state, so Show must run
 * before either button is pressed. The plain button grants base values after a full-screen ad; the
 * second button grants the double values after a reward ad.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupBoosterTransport : BasePopup
{
    [SerializeField]
    public Text TitleText;
    [SerializeField]
    public Text DescText;
    [SerializeField]
    public Text ValueText;
    [SerializeField]
    public Button ButtonCollect;
    [SerializeField]
    public Button ButtonCollectX2;

    [Header("Booster Content")]
    [SerializeField]
    public GameObject BSpeedObject;
    [SerializeField]
    public GameObject BProfitObject;
    [SerializeField]
    public GameObject BMoneyObject;
    [SerializeField]
    public GameObject BGemObject;
    /// <summary>
    /// These fields are set by Show and read by CallBooster when a button is pressed.
    /// </summary>
    private EBoosterType _boosterType;
    private BoosterEntity.Param _booster;
    /// <summary>
    /// Gem amount rolled in Show. CallBooster grants this amount instead of the table value.
    /// </summary>
    private int _gemRandom;

    public override void Start()
    {
        // Money boosters use the min-delay full-screen ad. Gem and all other types use the
        // Appodeal full-screen ad. In each case the booster is granted and the popup hidden inside
        // the ad callback.
        ButtonCollect.onClick.AddListener(() =>
        {
            if (_booster.Type == EBoosterType.MONEY)
            {
                BaseController.MainController.AdController.ShowFullAdsWithMinDelay(() =>
                {
                    CallBooster(false);
                    Hide();
                });
            }
            else if (_booster.Type == EBoosterType.GEM)
            {
                BaseController.MainController.AdController.ShowFullAds(() =>
                {
                    CallBooster(false);
                    Hide();
                }, AdNetwork.Appodeal);
            }
            else
            {
                BaseController.MainController.AdController.ShowFullAds(() =>
                {
                    CallBooster(false);
                    Hide();
                }, AdNetwork.Appodeal);
            }
            Hide();
        });
        ButtonCollectX2.onClick.AddListener(() =>
        {
            // The double reward is granted only through the reward-ad success callback; null is
            // passed as the second callback.
            BaseController.MainController.AdController.ShowRewardAds(
                        () =>
                        {
                            CallBooster(true);
                            Hide();
                        }, null);
        });
        base.Start();
    }
    void Update()
    {

    }
    /// <summary>
    /// Grants the stored booster. isDouble selects ValueDouble over ValueBase. The result is scaled
    /// by EliteRate. Only the doubled path logs the reward-ad analytics event for its type.
    /// </summary>
    private void CallBooster(bool isDouble = false)
    {
        int value = isDouble ? (_booster.ValueDouble) : _booster.ValueBase;

        switch (_boosterType)
        {
            case EBoosterType.SPEED_X2:
                // The value is multiplied by 60 because Show labels it in minutes. For example,
                // ValueBase 5 with EliteRate 1 passes 300.
                BaseController.MainController.BoosterManager.BoosterSpeed(value * 60 * BaseController.MainController.GameController.EliteRate());
                if (isDouble)
                {
                    BaseController.MainController.AnalyticController.LogEvent($"reward_ads_by_{ANALYTIC_EVENT.REWARD_ADS_TYPE.booster_speed}");
                }
                break;
            case EBoosterType.PROFIT_X2:
                BaseController.MainController.BoosterManager.BoosterProfit(value * 60 * BaseController.MainController.GameController.EliteRate());
                if (isDouble)
                {
                    BaseController.MainController.AnalyticController.LogEvent($"reward_ads_by_{ANALYTIC_EVENT.REWARD_ADS_TYPE.booster_profit}");
                }
                break;
            case EBoosterType.MONEY:
                // Money does not use the table value. The amount comes from the map's money
                // reward, base or double.
                double money = isDouble ? BaseController.MainController.MapManager.MoneyRewardDouble() : BaseController.MainController.MapManager.MoneyRewardBase();
                BaseController.MainController.BoosterManager.BoosterMoney(money * BaseController.MainController.GameController.EliteRate());
                if (isDouble)
                {
                    BaseController.MainController.AnalyticController.LogEvent($"reward_ads_by_{ANALYTIC_EVENT.REWARD_ADS_TYPE.booster_money}");
                }
                break;
            case EBoosterType.RAIN_MONEY:
                // Rain money passes the table value scaled only by EliteRate, with no ×60 and no
                // analytics event.
                BaseController.MainController.BoosterManager.BoosterRainMoney(value * BaseController.MainController.GameController.EliteRate());
                break;
            case EBoosterType.GEM:
                // The gem amount replaces value: the rolled _gemRandom, or twice it for the
                // doubled path.
                value = isDouble ? (_gemRandom * 2) : _gemRandom;
                BaseController.MainController.BoosterManager.BoosterGem((value * BaseController.MainController.GameController.EliteRate()));
                if (isDouble)
                {
                    BaseController.MainController.AnalyticController.LogEvent($"reward_ads_by_{ANALYTIC_EVENT.REWARD_ADS_TYPE.booster_gem}");
                }
                break;
            default:
                break;
        }

        // Any granted booster clears the first-time flag. Show reads this flag to hide the double
        // button for speed boosters.
        if (BaseController.MainController.BoosterManager.IsBoosterActiveFirstTime) {
            BaseController.MainController.BoosterManager.IsBoosterActiveFirstTime = false;
        }
    }
    /// <summary>
    /// Fills the popup for booster id and shows it. ShowBoosterObject runs before the switch, so
    /// its re-enabling of the double button happens first and the speed case can still hide that
    /// button afterwards.
    /// </summary>
    public void Show(int id)
    {
        Debug.Log("Popup Booster Transport: " + id);
        _booster = DataManager.Instance.GetBoosterParam(id);
        _boosterType = _booster.Type;
        ShowBoosterObject(_boosterType);
        switch (_boosterType)
        {
            case EBoosterType.SPEED_X2:
                TitleText.text = "Booster Speed";
                DescText.text = "Yay! you catch Speed X2";
                // The minute labels show ValueBase and ValueDouble times EliteRate, matching the
                // amounts CallBooster grants (before its ×60).
                ValueText.text = "x2 Speed in " + (_booster.ValueBase * BaseController.MainController.GameController.EliteRate()) +" minute" ;
                ButtonCollect.GetComponentInChildren<Text>(true).text = (_booster.ValueBase * BaseController.MainController.GameController.EliteRate()) + " minute";
                ButtonCollectX2.GetComponentInChildren<Text>(true).text = (_booster.ValueDouble * BaseController.MainController.GameController.EliteRate())  + " minute";
                // Only speed boosters hide the double button while the first-time flag is set.
                if (BaseController.MainController.BoosterManager.IsBoosterActiveFirstTime) {
                    ButtonCollectX2.gameObject.SetActive(false);
                }
                break;
            case EBoosterType.PROFIT_X2:
                TitleText.text = "Booster Profit";
                DescText.text = "Yay! you catch Profit X2";
                ValueText.text = "x2 Profit in " + (_booster.ValueBase * BaseController.MainController.GameController.EliteRate()) + " minute";
                ButtonCollect.GetComponentInChildren<Text>(true).text = (_booster.ValueBase * BaseController.MainController.GameController.EliteRate()) + " minute";
                ButtonCollectX2.GetComponentInChildren<Text>(true).text = (_booster.ValueDouble * BaseController.MainController.GameController.EliteRate()) + " minute";
                break;
            case EBoosterType.MONEY:
                TitleText.text = "Money Instant";
                DescText.text = "Yay! you got money";
                // The shown amount is the map's base money reward, not the table value.
                ValueText.text = "$" + NumberFormatter.MinifyFormat(BaseController.MainController.MapManager.MoneyRewardBase(), true);
                ButtonCollect.GetComponentInChildren<Text>(true).text = "Collect";
                ButtonCollectX2.GetComponentInChildren<Text>(true).text = "Collect x3";
                // Elite players see the multiplier in the labels: the base button shows EliteRate
                // and the other button shows three times it.
                if (DataManager.Instance.SavegameData.IsElite)
                {
                    ButtonCollect.transform.GetComponentInChildren<Text>(true).text = "Collect x" + BaseController.MainController.GameController.EliteRate();
                    ButtonCollectX2.transform.GetComponentInChildren<Text>(true).text = "Collect x" + (3 * BaseController.MainController.GameController.EliteRate());
                }
                break;
            case EBoosterType.GEM:
                // Unity's integer Random.Range excludes its upper bound, so the +1 makes
                // ValueDouble reachable. For example, ValueBase 5 and ValueDouble 10 roll 5 to 10
                // inclusive.
                _gemRandom = UnityEngine.Random.Range(_booster.ValueBase, _booster.ValueDouble + 1);
                TitleText.text = "Gem!";
                DescText.text = "Yay! you got Gem";
                ValueText.text = string.Empty + _gemRandom + " gem";
                ButtonCollect.GetComponentInChildren<Text>(true).text = "Collect";
                ButtonCollectX2.GetComponentInChildren<Text>(true).text = "Collect x2";
                if (DataManager.Instance.SavegameData.IsElite)
                {
                    ButtonCollect.transform.GetComponentInChildren<Text>(true).text = "Collect x" + BaseController.MainController.GameController.EliteRate();
                    ButtonCollectX2.transform.GetComponentInChildren<Text>(true).text = "Collect x" + (2 * BaseController.MainController.GameController.EliteRate());
                }
                break;
            default:
                break;
        }

        base.Show();
    }

    /// <summary>
    /// Hides every sibling under BSpeedObject's parent, which assumes the four icons share that
    /// parent. It then shows the icon for the type; other types leave all icons hidden. Finally it
    /// re-enables the double button.
    /// </summary>
    private void ShowBoosterObject(EBoosterType type)
    {
        foreach (Transform child in BSpeedObject.transform.parent)
        {
            child.gameObject.SetActive(false);
        }

        switch (type)
        {
            case EBoosterType.SPEED_X2:
                BSpeedObject.SetActive(true);
                break;
            case EBoosterType.PROFIT_X2:
                BProfitObject.SetActive(true);
                break;
            case EBoosterType.MONEY:
                BMoneyObject.SetActive(true);
                break;
            case EBoosterType.GEM:
                BGemObject.SetActive(true);
                break;
            default:
                break;
        }

        ButtonCollectX2.gameObject.SetActive(true);
    }

}
