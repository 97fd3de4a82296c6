/*
 * Shows one nest upgrade card with its profit bonuses and an Unlock or Done button. SetInfo binds
 * the nest id and parameters, fills the bonus texts and sets the button state, and UpdateInfo
 * refreshes only that state. Clicking Unlock asks NestUpgradeManager to unlock the nest. On
 * success, the coin effect and nest refresh run only when the ant popup is open on tab 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NestItem : BaseController
{
    public Image Icon;
    public Text AntProfitText;
    public Text TapProfitText;
    public Text OfflineEarningText;
    public Button UnlockButton;
    public Button DoneButton;

    //Var
    private int _nestId;
    private NestEntity.Param _nestParam;
    private Transform m_Transform;

    private void Awake()
    {
        m_Transform = transform;
    }

    // Start is called before the first frame update
    private void Start()
    {
        UnlockButton.onClick.AddListener(() =>
        {
            if (BaseController.MainController.NestUpgradeManager.UnlockNest(_nestId))
            {
                // Skips the effect and refresh when the ant popup is missing, hidden, or showing a
                // tab other than 1.
                if (BaseController.MainController.PopupController._popupAnt != null && BaseController.MainController.PopupController._popupAnt.gameObject.activeSelf)
                    if (BaseController.MainController.PopupController._popupAnt.Tabs.Value == 1)
                    {
                        EffUnlock();
                        BaseController.MainController.PopupController.PopupAnt.RefreshInfoNest();
                    }
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void UpdateInfo()
    {
        UpdateButtonState();
    }

    public void UpdateButtonState()
    {
        NestData nestData = BaseController.MainController.DataController.m_NestData[_nestId];
        if (nestData.IsUnlock)
        {
            DoneButton.gameObject.SetActive(true);
            UnlockButton.gameObject.SetActive(false);
        }
        else
        {
            DoneButton.gameObject.SetActive(false);
            UnlockButton.gameObject.SetActive(true);
            // A locked nest can be bought only once the saved player level reaches its unlock
            // level. Before that the button is disabled and shows the required level instead of
            // the price.
            if (_nestParam.LevelUnlock <= DataManager.Instance.SavegameData.Level)
            {
                UnlockButton.interactable = true;
                UnlockButton.transform.GetComponentInChildren<Text>(true).text = "$" + NumberFormatter.MinifyFormatSix(_nestParam.PriceUnlock, true);
            }
            else
            {
                UnlockButton.interactable = false;
                UnlockButton.transform.GetComponentInChildren<Text>(true).text = "Level " + _nestParam.LevelUnlock;
            }
        }
    }

    public void SetInfo(int nestId, NestEntity.Param entity)
    {
        _nestId = nestId;
        _nestParam = entity;

        Icon.sprite = _nestParam.Icon;
        // Bonuses are stored as fractions, so an IncreaseProfit of 0.1 shows as "+10% Ant Profit".
        AntProfitText.text = "+" + _nestParam.IncreaseProfit * 100 + "% Ant Profit";
        TapProfitText.text = "+" + _nestParam.IncreaseTap * 100 + "% Tap Profit";
        OfflineEarningText.text = "+" + _nestParam.IncreaseOfflineEarning * 100 + "% Offline Earning";

        UpdateButtonState();
    }

    private void EffUnlock()
    {
        GameObject obj = BaseController.InstantiatePrefab("Prefabs/Effects/EffectCoin");
        // The effect container is cleared before the new coin effect is parented to it, and the
        // effect is placed at this card's world position.
        BaseController.MainController.ClearEffectContainer();
        obj.transform.SetParent(BaseController.MainController.EffectContainer.transform);
        obj.transform.position = m_Transform.position;
        obj.transform.localScale = Vector3.one;
    }
}
