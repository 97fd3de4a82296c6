/*
 * Shows a gem reward with a title and subtitle and credits it when collected. Show fills in
 * default texts when they are null or empty. Init stores the gem amount, writes the labels and
 * shows or hides the double button. The plain button credits the gems with no ad. The second
 * button credits twice as many after a reward ad.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupRewardGem : BasePopup
{
    [SerializeField]
    public Text TitleText;
    [SerializeField]
    public Text SubTitleText;

    [SerializeField]
    public Text ValueText;
    [SerializeField]
    public Button ButtonCollect;
    [SerializeField]
    public Button ButtonCollectX2;
    /// <summary>
    /// Set by Init and read by both button handlers.
    /// </summary>
    private int _gemValue;

    void Start()
    {
        ButtonCollect.onClick.AddListener(() => {
            // No ad is played on this path; the gems are credited and the popup hides at once.
            BaseController.MainController.GameController.AddGem(_gemValue * BaseController.MainController.GameController.EliteRate());
            Hide();
        });
        ButtonCollectX2.onClick.AddListener(() => {
            BaseController.MainController.AdController.ShowRewardAds(() =>
            {
                // The doubled amount is credited only from the reward-ad success callback.
                BaseController.MainController.GameController.AddGem(2 * _gemValue * BaseController.MainController.GameController.EliteRate());
                Hide();
            }, null);
        });
    }
    void Update()
    {

    }

    /// <summary>
    /// Empty strings count as missing, so passing "" gets the default texts.
    /// </summary>
    public void Show(int value, bool adEnable, string title = "", string subtitle = "")
    {
        if (string.IsNullOrEmpty(title))
        {
            title = "Congratulations!";
        }
        if (string.IsNullOrEmpty(subtitle))
        {
            subtitle = "Yay! You recieved";
        }
        Init(value, adEnable, title,  subtitle);
        base.Show();
    }
    public void Init(int value, bool adEnable, string title, string subtitle)
    {
        _gemValue = value;
        TitleText.text = title;
        SubTitleText.text = subtitle; 
        ValueText.text = value +string.Empty;
        // Only callers passing adEnable true get the ad-doubled option.
        if (adEnable)
        {
            ButtonCollectX2.gameObject.SetActive(true);
        }
        else
        {
            ButtonCollectX2.gameObject.SetActive(false);
        }

        // Elite labels show EliteRate and twice EliteRate. For other players the prefab's own
        // labels are left as they are.
        if (DataManager.Instance.SavegameData.IsElite)
        {
            ButtonCollect.transform.GetComponentInChildren<Text>(true).text = "Collect x" + BaseController.MainController.GameController.EliteRate();
            ButtonCollectX2.transform.GetComponentInChildren<Text>(true).text = "Collect x" + (2 * BaseController.MainController.GameController.EliteRate());
        }

    }
}
