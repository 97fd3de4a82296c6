/*
 * Drives the main game HUD. It wires the bottom-menu, level-up and nest-upgrade buttons to popups
 * and to the game controller, and it refreshes header texts and sliders when other controllers
 * call its Update methods. It registers itself on MainController in Awake so managers such as
 * LevelManager can push changes to it. Its Start reads level, population, food need and food
 * capacity right away, so those managers must already be reachable. It also spawns tutorial finger
 * prompts and tap effects under the canvas, and it checks the screen size each frame to reposition
 * the bottom banner ad.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameUIController : BaseController
{
    [Header("Header")]
    public Button ButtonLevelUp;
    public Text MoneyText;
    public Text PopulationText;
    public Text LevelText;
    public Text DiamondText;
    public Slider LevelProgress;
    public Text FoodNeedText;

    [Header("Menu Bottom")] 
    public Image BackgroundBottom;
    public Button ButtonBuyAnt;
    public Button ButtonHome;
    public Button ButtonMap;
    public Button ButtonShop;

    public GameObject MapWarningEff;
    public GameObject HomeWarningEff;

    [Header("Side Right")] 
    public Button ButtonNestUpgrade;

    public GameObject NestWarningEff;
    
    [Header("Side Left")]
    public ColdownBooster ColdownSpeed;
    public ColdownBooster ColdownProfit;
    public ColdownBooster ColdownAutoTapFood;

    [Header("Other")]
    public GameObject ViewGamePlay; // chứa các game obj
    public GameObject BannerBottomView;
    public GameObject TempBox;
    public GameObject LineRainMoney;

    [Header("Food Progress")] public Slider FoodProgress;
    public Text FoodCapacityText;
    public Text FoodLevelText;
    public Text FoodIdText;
    public Text FoodLandIdText;
    /// <summary>
    /// Public, but Awake overwrites it with this object, so any value set in the Inspector is
    /// replaced. Finger prompts are parented here, and the Disable methods search here to find them
    /// again.
    /// </summary>
    public GameObject m_Canvas;
    public bool IsInitTutorialTapAnt;

    /// <summary>
    /// Last screen size seen. Starting it at the current size in Awake means Update only reacts to
    /// real changes.
    /// </summary>
    private Vector2 _resolution;

    /// <summary>
    /// The running money punch tween. It is kept so a new coin collect can kill it before starting
    /// another.
    /// </summary>
    private Tween m_Tween;

    void Awake()
    {
        // Registration happens in Awake so that other controllers can already reach this instance
        // through MainController in their Start methods.
        MainController.GameUIController = this;
        m_Canvas = gameObject;
        _resolution = new Vector2(Screen.width, Screen.height);
    }

    void Start()
    {
        ButtonBuyAnt.onClick.AddListener(() =>
        {
            ButtonBuyAnt.GetComponent<ButtonBuyAnt>().EffectClick();
            MainController.GameController.BuyAntInstant();
            MainController.AdController.ShowFullAdsWithMinDelay();
        });

        ButtonHome.onClick.AddListener(() =>
        {
            MainController.PopupController.PopupAnt.Show(true);
            MainController.AdController.ShowFullAdsWithMinDelay();
        });

        ButtonMap.onClick.AddListener(() =>
        {
            MainController.PopupController.PopupMap.Show();
            MainController.AdController.ShowFullAdsWithMinDelay();
        });

        ButtonShop.onClick.AddListener(() =>
        {
            MainController.PopupController.PopupShop.Show();
            MainController.AdController.ShowFullAdsWithMinDelay();
        });

        ButtonLevelUp.onClick.AddListener(() =>
        {
            MainController.PopupController.PopupLevelUp.Show();
        });

        // Hidden first. UnlockNestUpgrade shows it again only if the feature is already unlocked.
        ButtonNestUpgrade.gameObject.SetActive(false);
        UpdateLevel();
        UpdatePopulation();
        UpdateFoodNeed();
        UpdateFoodProgress();
        
        UnlockNestUpgrade();
    }

    // Update is called once per frame
    void Update()
    {
        // After a resize or rotation, the bottom ad is repositioned once. The stored size is then
        // updated so this does not repeat every frame.
        if ((int) _resolution.x != Screen.width || (int) _resolution.y != Screen.height)
        {
            MainController.AdController.AdmobController.ResetPositionBottom();
            _resolution.x = Screen.width;
            _resolution.y = Screen.height;
        }
    }

    /// <summary>
    /// May be called again later. It never hides the button, and clearing listeners before adding
    /// one keeps repeated calls from stacking handlers that would each trigger an ad and the popup.
    /// </summary>
    public void UnlockNestUpgrade()
    {
        if (MainController.GameFlowController.IsUnlockedFeature(EUnlockFeature.NEST_UPGRADE))
        {
            ButtonNestUpgrade.gameObject.SetActive(true);
        }
        
        ButtonNestUpgrade.onClick.RemoveAllListeners();
        ButtonNestUpgrade.onClick.AddListener(() =>
        {
            // The popup is opened inside the callback given to the ad controller, not directly as
            // the menu buttons in Start do.
            MainController.AdController.ShowFullAdsWithMinDelay(() =>
            {
                MainController.PopupController.PopupAnt.Show(false);
            });
        });
    }

    public void UpdateFoodProgress()
    {
        double val; 
        double max; 
        int level;
        int foodId;
        int landId;
        // MapManager fills all five values through out parameters. The slider animates over half a
        // second to val/max; for example, 250 of 1000 gives 0.25.
        MainController.MapManager.GetCapacityProgress(out val, out max, out level, out foodId, out landId);
        FoodProgress.DOValue((float) (val / max), 0.5f);
        FoodCapacityText.text = NumberFormatter.MinifyFormatSix(val)+"/"+NumberFormatter.MinifyFormatSix(max);
        FoodLevelText.text = "Level: " + level;
        FoodIdText.text = "Food ID: " + foodId;
        FoodLandIdText.text = " Land ID: " + landId;
    }

    public void UpdateMoney()
    {
        MoneyText.text = "$" + NumberFormatter.MinifyFormatSix(MainController.GameController.Money);
    }
    
    /// <summary>
    /// Only plays the punch animation; UpdateMoney sets the text itself. Killing the old tween and
    /// resetting the scale first means rapid coin collects restart from normal size instead of
    /// compounding the scale.
    /// </summary>
    public void UpdateMoneyWithEffCoinCollect()
    {
        if (m_Tween != null)
        {
            m_Tween.Kill();
        }

        MoneyText.transform.localScale = Vector3.one;
        
        // Punches by 0.5 on x and y over 0.15 s with 5 vibrations. OnComplete puts the scale back
        // to one in case the punch ends off it.
        m_Tween = MoneyText.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 1f), 0.15f, 5, 0.1f).OnComplete(ResetMoneyText);
    }

    private void ResetMoneyText()
    {
        MoneyText.transform.localScale = Vector3.one;
    }
    public void UpdateStateButtonBuyAnt()
    {
        AntEntity.Param antActive;
        ESpendType spendType;
        bool isUnlock;
        bool isMax;
        int numberTaskAvaiable;
        // Picks one of three button states. A purchasable ant shows its icon and spend type; no
        // ant but isMax shows the max state; anything else disables the button. The available task
        // count goes to the warning controller in every case.
        MainController.AntUpgradeManager.GetAntActive(out antActive, out spendType, out isUnlock, out isMax, out numberTaskAvaiable);

        if (antActive != null)
        {
            ChangeButtonBuyAnt(antActive.Icon, spendType, isUnlock);
        }
        else if (isMax)
        {
            SetMaxButtonBuyAnt();
        }
        else
        {
            DisableButtonBuyAnt();
        }

        MainController.WarningController.BuyAntWarning(numberTaskAvaiable);
    }

    public void ChangeButtonBuyAnt(Sprite iconAnt, ESpendType spendType, bool isUnlockNewAnt)
    {
        ButtonBuyAnt.GetComponent<ButtonBuyAnt>().SetInfo(iconAnt, spendType, isUnlockNewAnt);
    }

    public void DisableButtonBuyAnt()
    {
        ButtonBuyAnt.GetComponent<ButtonBuyAnt>().SetDisable();
    }

    public void SetMaxButtonBuyAnt()
    {
        ButtonBuyAnt.GetComponent<ButtonBuyAnt>().SetMax();
    }

    public void UpdateLevel()
    {
        LevelText.text = string.Format("{0}", MainController.LevelManager.CurrentLevel);
    }

    public void UpdateGem()
    {
        DiamondText.text = $"{DataManager.Instance.SavegameData.Gem}";
    }

    /// <summary>
    /// Animated, linear over 0.5 s. SetLevelProcessWithoutEffect is the instant version used at
    /// load and on refresh.
    /// </summary>
    public void UpdateLevelProgress(float val)
    {
        LevelProgress.DOValue(val, 0.5f).SetEase(Ease.Linear);
    }

    public void SetLevelProcessWithoutEffect(float val)
    {
        LevelProgress.value = val;
    }

    public void UpdatePopulation()
    {
        PopulationText.text = $"Population: {MainController.AntUpgradeManager.GetPopulation()}";
    }

    public void UpdateFoodNeed()
    {
        FoodNeedText.text = "F: " + NumberFormatter.MinifyFormatSix(MainController.LevelManager.ValueNeedToLevelUp);
    }

    /// <summary>
    /// The default of false disables the button and stops the pulse. Killing tweens and resetting
    /// the scale before starting the punch keeps repeated calls from stacking loops or leaving a
    /// mid-punch scale. SetLoops(-1) repeats the punch until the next call kills it.
    /// </summary>
    public void SetActiveLevelUpButton(bool flag = false)
    {
        ButtonLevelUp.interactable = flag;
        if (flag)
        {
            ButtonLevelUp.transform.DOKill();
            ResetBUttonLevelup();

            ButtonLevelUp.transform.DOPunchScale(new Vector3(0.05f, 0.05f, 1), 0.5f, 0, 1).SetLoops(-1);
        }
        else
        {
            ButtonLevelUp.transform.DOKill();
            ResetBUttonLevelup();
        }
    }

    private void ResetBUttonLevelup()
    {
        ButtonLevelUp.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Returns false without spawning anything when the finger point lies outside ViewGamePlay's
    /// rect, so the caller learns whether the tap landed in the play area. The point is converted
    /// to the rect's local space before the test.
    /// </summary>
    public bool InitTarget(Vector3 fingerPos)
    {
        RectTransform rectTransform = ViewGamePlay.GetComponent<RectTransform>();
        var rect = rectTransform.rect;
        Vector2 localPoint = rectTransform.InverseTransformPoint(fingerPos);
        if (!rect.Contains(localPoint))
        {
            return false;
        }
        
        GameObject target = InstantiatePrefab("Prefabs/Effects/CircleEffect");
        target.transform.SetParent(ViewGamePlay.transform);
        target.transform.position = fingerPos;
        target.transform.localScale = new Vector3(0.4f, 0.4f);
        var image = target.GetComponent<Image>();
        image.color = new Color(1,1,1,1);

        // The fade to 0.1 alpha and the scale from 0.4 to 1 both run for 0.3 s. The effect object
        // is destroyed when the scale tween completes.
        var seq = DOTween.Sequence();
        seq.Append(image.DOFade(0.1f, 0.3f)).SetEase(Ease.Linear);

        target.transform.DOScale(1f, 0.3f).OnComplete(
            () =>
            {
                Destroy(target);
            });
        return true;
    }
    
    public void InitFingerTap(Vector3 pos)
    {
        GameObject fp = InstantiatePrefab("Prefabs/UI/FingerTap");
        fp.transform.SetParent(m_Canvas.transform);
        fp.transform.localScale = Vector3.one;
        // pos is a world position, converted to screen coordinates for the prompt.
        // InitFingerPointForLevelUp instead passes the button's transform position directly.
        Vector2 posCanvas = Camera.main.WorldToScreenPoint(pos);
        fp.GetComponent<FingerTap>().Show(posCanvas);
    }
    
    public void InitFingerPointForLevelUp()
    {
        InitFingerPoint(ButtonLevelUp.transform.position);
    }
    
    public void InitFingerPointForTapFood()
    {
        // The food parent's world position is converted to screen space, and the prompt is shown
        // with its text enabled.
        Vector2 posCanvas = Camera.main.WorldToScreenPoint(MainController.MapManager.FoodParent.transform.position);
        InitFingerPoint(posCanvas, true);
    }
    
    public void InitFingerPoint(Vector3 posCanvas, bool isShowText = false)
    {
        GameObject fp = InstantiatePrefab("Prefabs/UI/FingerPoint");
        fp.transform.SetParent(m_Canvas.transform);
        fp.transform.localScale = Vector3.one;
        fp.GetComponent<FingerPoint>().Show(posCanvas, isShowText, true);
    }

    public void DisableFingerTap()
    {
        // GetComponentInChildren returns a single component, so only the first FingerTap found
        // under the canvas is disabled.
        var fTap = m_Canvas.GetComponentInChildren<FingerTap>();
        if (fTap != null)
        {
            fTap.Disable();
        }
    }
    
    public void DisableFingerPoint()
    {
        var fPoint = m_Canvas.GetComponentInChildren<FingerPoint>();
        if (fPoint != null)
        {
            fPoint.Disable();
        }
    }

    public void ClearTempBox()
    {
        // Destroy is deferred to the end of the frame, so the children stay in the hierarchy while
        // the loop walks them.
        foreach (Transform child in TempBox.transform) {
            GameObject.Destroy(child.gameObject);
        }
    }
}
