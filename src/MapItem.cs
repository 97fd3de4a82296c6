/*
 * Renders one land tile on the world map in one of three looks: not available, locked (waiting on
 * level or money), or unlocked with profit, reset and timing details. The land is resolved from
 * the serialized _landType in Awake. SetInfo and RefreshInfo rebuild the tile from DataController
 * land data and delegate the unlock and goto controls to the child MapPoint. The reset button
 * hands off to MapManager.ResetMap. For the land MapManager marks as current, a flare effect is
 * attached to the tile.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapItem : BaseController
{
    [Header("Common")]
    public Image Background;
    public Image BackgroundLock;
    public GameObject UnlockedObject;
    public GameObject NotAvaiableObject;
    public MapPoint MapPoint;

    [Header("Unlocked")]
    public GameObject ResetObject;
    public Button ResetButton;
    public Text PriceResetText;
    public Text MultiplierText;
    public GameObject ResetStar;
    public Text ResetLevelText;
    public Text CurrentProfitText;

    [Header("Debug")]
    public Text UpgradeProfitText;
    public Text TimePlayText;

    [Header("Param Map Item")]
    [SerializeField] private ELandCategory _landType;
    [SerializeField] private bool IsNotAvaiable;

    private LandEntity.Param _landEntity;
    private int _landId;
    private Transform m_Transform;

    private void Awake()
    {
        m_Transform = transform;
        // Derives the land id from the enum's hash code, which for an int-backed enum is its
        // numeric value. That id is used to load the land parameters, so RefreshInfo also works
        // before SetInfo is ever called.
        _landId = _landType.GetHashCode();
        _landEntity = DataManager.Instance.GetLandParam(_landId);
    }

    // Start is called before the first frame update
    void Start()
    {
        ResetButton.onClick.AddListener(() =>
        {
            Debug.Log("Reset Button Click: " + _landEntity.LandId);
            BaseController.MainController.MapManager.ResetMap(_landEntity.LandId, true);
        });
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void UpdateLevelReset()
    {
        LandData landData = BaseController.MainController.DataController.m_LandData[_landEntity.LandId];
        // Shows the level of the next reset, so a land reset twice displays "(Lvl 3)".
        ResetLevelText.text = "(Lvl " + (landData.NumberReset + 1) + ")";
    }

    public void UpdateCurrentProfit()
    {
        double profit = MainController.MapManager.CalculateProfitMap(_landEntity.LandId);
        CurrentProfitText.text = "$" + NumberFormatter.MinifyFormatSix(profit, false) + "/s";
    }

    public void UpdateUpgradeProfit()
    {
        double profit = MainController.MapManager.CalculateProfitMapNextReset(_landEntity.LandId);
        // A non-positive profit for the next reset clears the label instead of showing "$0/s".
        UpgradeProfitText.text = profit > 0 ? "$" + NumberFormatter.MinifyFormatSix(profit, false) + "/s" : string.Empty;
    }

    public void UpdateTimePlay()
    {
        LandData landData = MainController.DataController.m_LandData[_landEntity.LandId];
        // Lands numbered 6 and above have no following land to measure against, so the time label
        // is skipped.
        if (_landEntity.LandId >= 6)
            return;
        LandData landDataNext = MainController.DataController.m_LandData[_landEntity.LandId + 1];
        if (landDataNext != null && landDataNext.IsUnlock)
        {
            // Play time is the gap between this land opening and the next one opening. It is
            // formatted as total hours and minutes, so 26 h 5 min becomes "Time: 26:05". If the
            // next land is still locked, the label keeps its earlier text.
            System.TimeSpan timeInterval = landDataNext.TimeOpen - landData.TimeOpen;
            string text = string.Format("Time: {0:D2}:{1:D2}",
                           (int)timeInterval.TotalHours,
                           timeInterval.Minutes);
            TimePlayText.text = text;
        }
    }

    public void UpdateResetStar()
    {
        LandData landData = MainController.DataController.m_LandData[_landEntity.LandId];
        // Children are walked in hierarchy order with a counter running down from 4, so stars
        // light from the last child backward. For example, two resets leave the first two children
        // off and light the last two.
        int indexStar = 4;
        foreach (Transform star in ResetStar.transform)
        {
            if (indexStar <= landData.NumberReset)
            {
                star.Find("Active").gameObject.SetActive(true);
            }
            else
            {
                star.Find("Active").gameObject.SetActive(false);
            }
            indexStar--;
        }
    }

    private void SetMapFocus()
    {
        // Removes any flare already attached to this tile before deciding whether to add a new
        // one, so repeated refreshes do not stack flares.
        if (m_Transform.Find("FlareEff(Clone)") != null)
        {
            Destroy(m_Transform.Find("FlareEff(Clone)").gameObject);
        }
        if (_landEntity.LandId == MainController.MapManager.CurrentLandId)
            StartCoroutine(ShowMapFocus());
    }

    IEnumerator ShowMapFocus()
    {
        // The flare is created at the end of the frame, and it takes the MapPoint position read at
        // that moment.
        yield return new WaitForEndOfFrame();
        GameObject flare = InstantiatePrefab("Prefabs/Effects/FlareEff");
        flare.transform.SetParent(transform);
        flare.transform.position = MapPoint.transform.position;
        flare.transform.localScale = Vector3.one;
    }

    public void RefreshInfo()
    {
        SetInfo(_landEntity);
    }

    public void SetInfo(LandEntity.Param land)
    {
        // An unavailable tile shows only its placeholder and returns early, leaving _landEntity
        // and every other element untouched.
        if (IsNotAvaiable)
        {
            MapPoint.gameObject.SetActive(false);
            NotAvaiableObject.gameObject.SetActive(true);
            return;
        }

        _landEntity = land;
        LandData landData = MainController.DataController.m_LandData[_landEntity.LandId];
        LandData landDataNext = null;

        MapPoint.Init(_landEntity);

        // Clears the info labels first so that a locked land shows no stale values from an earlier
        // refresh.
        ResetLevelText.text = string.Empty;
        CurrentProfitText.text = string.Empty;
        UpgradeProfitText.text = string.Empty;
        if (landData.IsUnlock)
        {
            UpdateLevelReset();
            UpdateCurrentProfit();
            UpdateUpgradeProfit();
            UpdateTimePlay();
            UpdateResetStar();
            SetMapFocus();
        }

        // landDataNext stays null for the last land, which has no entry for the following id.
        if (MainController.DataController.m_LandData.ContainsKey(_landEntity.LandId + 1))
        {
            landDataNext = MainController.DataController.m_LandData[_landEntity.LandId + 1];
        }

        if (landData.IsUnlock)
        {
            MapPoint.SetUnlocked();
            UnlockedObject.gameObject.SetActive(true);
            BackgroundLock.gameObject.SetActive(false);

            // Hides the reset panel once every priced reset has been used.
            if (landData.NumberReset >= _landEntity.PriceReset.Count)
            {
                ResetObject.SetActive(false);
            }
            else if (landDataNext == null)
            {
                ResetObject.SetActive(true);
                PriceResetText.text = "$" + NumberFormatter.MinifyFormat(_landEntity.PriceReset[landData.NumberReset], true);
                // The first reset shows the raw multiplier. Later resets show the gain over the
                // previous multiplier. For example, multipliers [2, 3] give "x200%" at reset 0 and
                // 3/2 → "x150%" at reset 1.
                MultiplierText.text = "x" + _landEntity.MultiplierReset[landData.NumberReset] * 100 + "%";
                if (landData.NumberReset > 0)
                {
                    MultiplierText.text = "x" + (int)(_landEntity.MultiplierReset[landData.NumberReset] / _landEntity.MultiplierReset[landData.NumberReset - 1] * 100) + "%";
                }
            }
            else if (landDataNext.IsUnlock)
            {
                ResetObject.SetActive(true);
                PriceResetText.text = "$" + NumberFormatter.MinifyFormat(_landEntity.PriceReset[landData.NumberReset], true);
                MultiplierText.text = "x" + _landEntity.MultiplierReset[landData.NumberReset] * 100 + "%";
                if (landData.NumberReset > 0)
                {
                    MultiplierText.text = "x" + (int)(_landEntity.MultiplierReset[landData.NumberReset] / _landEntity.MultiplierReset[landData.NumberReset - 1] * 100) + "%";
                }
            }
            else
            {
                ResetObject.SetActive(false);
            }
        }
        else
        {
            UnlockedObject.gameObject.SetActive(false);
            BackgroundLock.gameObject.SetActive(true);

            // A locked land waits on money once the saved player level reaches its unlock level,
            // and on level otherwise.
            if (_landEntity.LevelUnlock <= DataManager.Instance.SavegameData.Level)
            {
                this.MapPoint.SetWaitUnlockByMoney();
            }
            else
            {
                this.MapPoint.SetWaitUnlockByLevel();
            }
        }
    }
}
