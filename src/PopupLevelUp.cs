/*
 * Shows the reward for the current level and grants the level-up when a button is pressed. Init
 * reads the reward amount and money type from the level manager, switches between the coin and gem
 * icons and, for elite players, writes the multipliers into the button labels. The plain button
 * levels up with the elite rate and then plays a full-screen ad. The second button levels up with
 * twice that rate after a reward ad.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupLevelUp : BasePopup
{
    [SerializeField]
    public Button ButtonCollect;
    [SerializeField]
    public Button ButtonCollectX2;

    [SerializeField]
    public GameObject CoinObject;
    [SerializeField]
    public GameObject GemObject;
    [SerializeField]
    public Text ValueText;

    void Start()
    {
        // LevelUp runs before the ad is requested. The ad is passed no callback.
        ButtonCollect.onClick.AddListener(()=> {
            BaseController.MainController.LevelManager.LevelUp(BaseController.MainController.GameController.EliteRate());
            BaseController.MainController.AdController.ShowFullAdsWithMinDelay(null);
        });
        ButtonCollectX2.onClick.AddListener(() => {
            BaseController.MainController.AdController.ShowRewardAds(() =>
            {
                // The doubled level-up happens only in the reward-ad success callback, which also
                // hides the popup.
                BaseController.MainController.LevelManager.LevelUp(2 * BaseController.MainController.GameController.EliteRate());
                Hide();
            }, null);
        });
    }
    void Update()
    {

    }

    /// <summary>
    /// Init runs before base.Show so the reward is filled in before the popup appears.
    /// </summary>
    public override void Show()
    {
        Init();
        base.Show();
    }

    /// <summary>
    /// GetCurrentReward supplies both the amount and its currency. A gem type shows the gem icon;
    /// every other type shows the coin icon.
    /// </summary>
    public void Init() {
        double value;
        EMoneyType type;
        BaseController.MainController.LevelManager.GetCurrentReward(out value, out type);

        CoinObject.SetActive(false);
        GemObject.SetActive(false);
        if (type == EMoneyType.GEM)
        {
            GemObject.SetActive(true);
            ValueText.text = string.Empty + NumberFormatter.MinifyFormat(value ,true) + string.Empty;
        }
        else
        {
            CoinObject.SetActive(true);
            ValueText.text = string.Empty + NumberFormatter.MinifyFormat(value, true);
        }

        // Label text is only overwritten for elite players, and nothing here restores it.
        if (DataManager.Instance.SavegameData.IsElite)
        {
            ButtonCollect.transform.GetComponentInChildren<Text>(true).text = "Collect x" + BaseController.MainController.GameController.EliteRate();
            ButtonCollectX2.transform.GetComponentInChildren<Text>(true).text = "Collect x" + (2 * BaseController.MainController.GameController.EliteRate());
        }

    }
}
