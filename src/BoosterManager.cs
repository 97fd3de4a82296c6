/*
 * Runs timed boosters. Speed and profit set the game's factor to 2, and auto tap turns food
 * tapping on. Each booster is tracked by a start time and a length in seconds, and a start of
 * DateTime.MinValue means it is inactive. Buying a booster while it runs adds the new seconds to
 * what is left. Pauses push start times forward. Closing the app stores the seconds left, and
 * Start restarts them. A money rain spreads offline earnings over 150 spawned coins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using TMPro;

public class BoosterManager : BaseController
{
    public BoosterTransport BoosterTransport;
    [HideInInspector]
    public bool IsBoosterActiveFirstTime = false;
    [HideInInspector]
    public DateTime BSpeedTimeStart;
    [HideInInspector]
    public int BSpeedTimeExpire;
    [HideInInspector]
    public DateTime BProfitTimeStart;
    [HideInInspector]
    public int BProfitTimeExpire;
    [HideInInspector]
    public DateTime BAutoTapFoodTimeStart;
    [HideInInspector]
    public int BAutoTapFoodTimeExpire;
    [HideInInspector]
    public bool IsAutoTapFoodEnable = false;

    private IEnumerator _speedCoroutine;
    private IEnumerator _profitCoroutine;
    private IEnumerator _autoTapFoodCoroutine;
    private IEnumerator _rainMoneyCoroutine;
    private List<GameObject> ListCoin = new List<GameObject>();


    void Awake()
    {
        MainController.BoosterManager = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        if (MainController.GameFlowController.IsUnlockedFeature(EUnlockFeature.BOOSTER))
        {
            BoosterTransport.ActiveBoosterTransport();
        }
        StartCoroutine(RunAllBoosterSaved());
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void UpdateAllTimeStartWhenGamePause()
    {
        // An end time earlier than the start means there is no valid pause to account for.
        if (MainController.TimeEndPause < MainController.TimeStartPause)
        {
            return;
        }
        var timeFrame = MainController.TimeEndPause - MainController.TimeStartPause;
        if (BSpeedTimeStart != DateTime.MinValue)
        {
            // A booster started within the last second before the pause ended is left unshifted.
            if ((MainController.TimeEndPause - BSpeedTimeStart).TotalSeconds > 1)
            {
                // Moving the start forward by the pause length makes the elapsed time, and so the
                // remaining time, leave out the paused period.
                BSpeedTimeStart += timeFrame;
            }
        }
        if (BProfitTimeStart != DateTime.MinValue)
        {
            if ((MainController.TimeEndPause - BProfitTimeStart).TotalSeconds > 1)
            {
                BProfitTimeStart += timeFrame;
            }
        }
        if (BAutoTapFoodTimeStart != DateTime.MinValue)
        {
            if ((MainController.TimeEndPause - BAutoTapFoodTimeStart).TotalSeconds > 1)
            {
                BAutoTapFoodTimeStart += timeFrame;
            }
        }
    }
    public void SaveAllTimeWhenAppClose()
    {
        Debug.Log("Save Booster When Close App");
        // Remaining seconds are length minus elapsed, for example 300 started 120 seconds ago
        // leaves 180. The value can go negative, and RunAllBoosterSaved only restarts positive
        // values.
        DataManager.Instance.SavegameData.BoosterSpeedTimeRemain = (BSpeedTimeStart != DateTime.MinValue) ? BSpeedTimeExpire - (int)(DateTime.Now - BSpeedTimeStart).TotalSeconds : 0;
        DataManager.Instance.SavegameData.BoosterProfitTimeRemain = (BProfitTimeStart != DateTime.MinValue) ? BProfitTimeExpire - (int)(DateTime.Now - BProfitTimeStart).TotalSeconds : 0;
        DataManager.Instance.SavegameData.BoosterAutoTapTimeRemain = (BAutoTapFoodTimeStart != DateTime.MinValue) ? BAutoTapFoodTimeExpire - (int)(DateTime.Now - BAutoTapFoodTimeStart).TotalSeconds : 0;
    }
    IEnumerator RunAllBoosterSaved()
    {
        // Waiting until the end of the frame runs the restore after every object's Start for that
        // frame.
        yield return new WaitForEndOfFrame();
        Debug.Log("Run ALl Booster Saved");
        if (DataManager.Instance.SavegameData.BoosterAutoTapTimeRemain > 0)
        {
            BoosterAutoTapFood(DataManager.Instance.SavegameData.BoosterAutoTapTimeRemain, true);
        }
        if (DataManager.Instance.SavegameData.BoosterSpeedTimeRemain > 0)
        {
           BoosterSpeed(DataManager.Instance.SavegameData.BoosterSpeedTimeRemain);
        }
        if (DataManager.Instance.SavegameData.BoosterProfitTimeRemain > 0)
        {
            BoosterProfit(DataManager.Instance.SavegameData.BoosterProfitTimeRemain);
        }
    }

    public void ActiveBoosterTransport()
    {
        IsBoosterActiveFirstTime = true;
        BoosterTransport.ActiveAndFirstTimeToShow();
    }

    public void BoosterMoney(double valMoney)
    {
        MainController.GameController.AddMoney(valMoney);
    }

    public void BoosterGem(int val)
    {
        MainController.GameController.AddGem(val);
    }

    public void BoosterProfit(int expireSecond)
    {
        // With no boost running, the new length is used as given.
        if (BProfitTimeStart == DateTime.MinValue)
        {
            BProfitTimeExpire = expireSecond;
        }
        else
        {
            var time = (int)(DateTime.Now - BProfitTimeStart).TotalSeconds;
            var timeRemain = BProfitTimeExpire - time;
            // Stacks onto the boost already running: 600 seconds started 200 seconds ago leaves
            // 400, so adding 300 gives 700 counted from now.
            BProfitTimeExpire = expireSecond + timeRemain;
        }

        BProfitTimeStart = DateTime.Now;
        if (_profitCoroutine != null)
        {
            // Stopping the old coroutine keeps its timer from resetting GameProfit before the
            // extended time is over.
            StopCoroutine(_profitCoroutine);
        }
        _profitCoroutine = BoostingProfit(BProfitTimeExpire);
        StartCoroutine(_profitCoroutine);
        MainController.GameUIController.ColdownProfit.StartColdown(BProfitTimeExpire);
    }
    private IEnumerator BoostingProfit(int expireSecond)
    {
        MainController.GameController.GameProfit = 2;
        yield return new WaitForSeconds(expireSecond);
        MainController.GameController.GameProfit = 1;
        // Clearing the start marks the boost inactive, so pause shifting and saving skip it.
        BProfitTimeStart = DateTime.MinValue;
        BProfitTimeExpire = 0;
    }

    public void BoosterSpeed(int expireSecond)
    {
        if (BSpeedTimeStart == DateTime.MinValue)
        {
            BSpeedTimeExpire = expireSecond;
        }
        else
        {
            var time = (int)(DateTime.Now - BSpeedTimeStart).TotalSeconds;
            var timeRemain = BSpeedTimeExpire - time;
            BSpeedTimeExpire = expireSecond + timeRemain;
        }

        BSpeedTimeStart = DateTime.Now;
        if (_speedCoroutine != null)
        {
            StopCoroutine(_speedCoroutine);
        }
        _speedCoroutine = BoostingSpeed(BSpeedTimeExpire);
        StartCoroutine(_speedCoroutine);
        MainController.GameUIController.ColdownSpeed.StartColdown(BSpeedTimeExpire);
    }
    private IEnumerator BoostingSpeed(int expireSecond)
    {
        MainController.GameController.GameSpeed = 2;
        yield return new WaitForSeconds(expireSecond);
        MainController.GameController.GameSpeed = 1;
        BSpeedTimeStart = DateTime.MinValue;
        BSpeedTimeExpire = 0;
    }

    public void BoosterAutoTapFood(int expireSecond, bool isSavedRemain = false)
    {
        if (!isSavedRemain && MainController.GameFlowController.IsUnlockedFeature(EUnlockFeature.DOUBLE_AUTO_TAP))
        {
            // With the feature unlocked the length is scaled by 1.6 and truncated, so 100 seconds
            // becomes 160. A saved remaining time was scaled when bought and is restored as it is.
            expireSecond = (int)(expireSecond * 1.6);
        }
        if (BAutoTapFoodTimeStart == DateTime.MinValue)
        {
            BAutoTapFoodTimeExpire = expireSecond;
        }
        else
        {
            var time = (int)(DateTime.Now - BAutoTapFoodTimeStart).TotalSeconds;
            var timeRemain = BAutoTapFoodTimeExpire - time;
            BAutoTapFoodTimeExpire = expireSecond + timeRemain;
        }

        BAutoTapFoodTimeStart = DateTime.Now;
        if (_autoTapFoodCoroutine != null)
        {
            StopCoroutine(_autoTapFoodCoroutine);
        }
        _autoTapFoodCoroutine = BoostingAutoTapFood(BAutoTapFoodTimeExpire);
        StartCoroutine(_autoTapFoodCoroutine);
        MainController.GameUIController.ColdownAutoTapFood.StartColdown(BAutoTapFoodTimeExpire);
    }
    private IEnumerator BoostingAutoTapFood(int expireSecond)
    {
        IsAutoTapFoodEnable = true;
        yield return new WaitForSeconds(expireSecond);
        IsAutoTapFoodEnable = false;
        BAutoTapFoodTimeStart = DateTime.MinValue;
        BAutoTapFoodTimeExpire = 0;
    }

    public void BoosterRainMoney(float offlineHours)
    {
        
        // The argument is in hours and is converted to seconds, so 2 becomes 7200, before
        // GetOfflineEarning turns it into an amount.
        _rainMoneyCoroutine = BoostingRainMoney(MainController.MapManager.GetOfflineEarning((int)(offlineHours*60*60)));
        StartCoroutine(_rainMoneyCoroutine);
    }
    private IEnumerator BoostingRainMoney(double money)
    {
        ListCoin.Clear();
        MainController.GameUIController.ClearTempBox();
        var number = 150;
        // The total is split evenly across 150 coins, so 3000 gives 20 per coin.
        double moneyUnit = money / number;

        while (number > 0)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.1f));
            var coin = InstantiatePrefab("Prefabs/UI/Coin");
            var valRand = UnityEngine.Random.Range(0f, 1f);
            int posX = UnityEngine.Random.Range(Screen.width / 2 + 100, Screen.width / 2 - 100); //Center coin
            // About 35 percent of coins land anywhere across the width; the rest stay near the
            // centre, and all sit between 450 pixels and 100 below the top.
            if (valRand > 0.65f)
            {
                posX = UnityEngine.Random.Range(50, Screen.width - 50); //Left Or Right
            }
            coin.transform.position = new Vector3(posX, UnityEngine.Random.Range(450, Screen.height - 100), 0);
            coin.transform.SetParent(MainController.GameUIController.TempBox.transform);
            coin.transform.localScale = Vector3.one;
            coin.GetComponent<CoinCollect>().SetRainMoney();
            ListCoin.Add(coin);
            number--;
        }

        // Money is paid only after all 150 coins have spawned, each coin collecting its equal
        // share.
        foreach(var item in ListCoin)
        {
            item.GetComponent<CoinCollect>().EffCollect(moneyUnit);
        }
    }
}
