/*
 * Shows money earned while away and credits it after an ad. Init sets _time (the away time in
 * seconds) and _money (the earnings), fills the label and hides both buttons when there is nothing
 * to collect. The plain button plays a full-screen ad, then adds the away time to the saved total,
 * credits _money times the elite rate and hides the popup. The second button does the same after a
 * reward ad but credits three times as much.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupOfflineEarning : BasePopup
{
    [SerializeField]
    public Button ButtonCollect;
    [SerializeField]
    public Button ButtonCollectX2;

    [SerializeField]
    public Text ValueText;

    /// <summary>
    /// Set by Init and read by the button handlers, so Init must run before either button is
    /// pressed.
    /// </summary>
    private double _money;
    private double _time;

    public override void Start()
    {
        ButtonCollect.onClick.AddListener(()=> {
            BaseController.MainController.AdController.ShowFullAdsWithMinDelay(()=> {
                AddTimeOffline();
                BaseController.MainController.GameController.AddMoney(_money * BaseController.MainController.GameController.EliteRate());
                // Hiding runs as a coroutine, so Hide is deferred past the ad callback.
                StartCoroutine(Hiding());
            });
        });
        ButtonCollectX2.onClick.AddListener(() => {
            BaseController.MainController.AdController.ShowRewardAds(()=> {
                AddTimeOffline();
                BaseController.MainController.GameController.AddMoney(_money * 3 * BaseController.MainController.GameController.EliteRate());
                StartCoroutine(Hiding());
            }, null);
        });
        base.Start();
    }
    IEnumerator Hiding()
    {
        // A zero-second wait still suspends the coroutine until a later frame.
        yield return new WaitForSeconds(0);
        Hide();
    }
    void Update()
    {

    }
    /// <summary>
    /// Spawns the money-collect effect under the shared effect container at this popup's position.
    /// </summary>
    void EffCollectMoney()
    {
        var eff = BaseController.InstantiatePrefab("Prefabs/Effects/MoneyCollect");
        eff.transform.SetParent(BaseController.MainController.EffectContainer.transform);
        eff.transform.localScale = Vector3.one;
        eff.transform.position = this.transform.position;
        eff.GetComponent<MoneyCollect>().RunEff(0);
    }
    /// <summary>
    /// Adds the stored away time to the saved running total.
    /// </summary>
    void AddTimeOffline()
    {
        DataManager.Instance.SavegameData.TotalTimeOffline += TimeSpan.FromSeconds(_time);
    }
    public void Show(int seconds)
    {
        Init(seconds);
        base.Show();
    }
    public override void Show() {
        Init(0);
        base.Show();
    }
    /// <summary>
    /// With seconds 0 and a saved LastTimePlay, _time becomes the time since that moment;
    /// LastTimePlay 90 s ago gives 90. The earnings call still receives the seconds argument, not
    /// _time.
    /// </summary>
    public void Init(int seconds =0) {
        _time = seconds;
        if (seconds == 0 && DataManager.Instance.SavegameData.LastTimePlay != DateTime.MinValue)
        {
            _time = (DateTime.Now - DataManager.Instance.SavegameData.LastTimePlay).TotalSeconds;
        }
        _money = BaseController.MainController.MapManager.GetOfflineEarning(seconds);
        ValueText.text = "$" + NumberFormatter.MinifyFormat(_money, true);
        // Zero or negative earnings hide both buttons. Positive earnings re-enable them, since the
        // popup may be reused.
        if (_money <= 0)
        {
            ButtonCollect.gameObject.SetActive(false);
            ButtonCollectX2.gameObject.SetActive(false);
        } else
        {
            ButtonCollect.gameObject.SetActive(true);
            ButtonCollectX2.gameObject.SetActive(true);
        }
            

        if (DataManager.Instance.SavegameData.IsElite)
        {
            ButtonCollect.transform.GetComponentInChildren<Text>(true).text = "Collect x" + BaseController.MainController.GameController.EliteRate();
            // Elite labels show EliteRate and three times EliteRate, matching the amounts
            // credited.
            ButtonCollectX2.transform.GetComponentInChildren<Text>(true).text = "Collect x" + (3 * BaseController.MainController.GameController.EliteRate());
        }
    }
}
