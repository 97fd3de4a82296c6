/*
 * Shows the remaining time of one booster as HH:MM:SS. StartColdown stores the duration and shows
 * the object. Each FixedUpdate then reads this Type's start time from BoosterManager and displays
 * TimeExpire minus the elapsed seconds. If that start time is DateTime.MinValue, or Type is none
 * of the three handled types, it clears _isBoosting and hides itself.
 */
using System;
using System.Runtime.CompilerServices;
using System.Timers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ColdownBooster : BaseController
{
    [HideInInspector]
    public int TimeExpire;
    private int _currentTimeRemain;
    private Transform m_Transform;
    public Image IconBooster;
    public Text ColdownText;
    public EBoosterType Type;
    private bool _isBoosting;

    private Coroutine _loseTimeCoroutine;
    private void Awake()
    {
        m_Transform = transform;
    }

    // Start is called before the first frame update
    void Start()
    {
        // The object stays hidden until StartColdown shows it.
        m_Transform.gameObject.SetActive(false);
    }

    private void Update()
    {
        
    }

    private void FixedUpdate()
    {
        if (!_isBoosting)
        {
            return;
        }
        UpdateColdownTimeByTimeStart();
    }

    private void UpdateColdownTimeByTimeStart()
    {
        // DateTime.MinValue marks a booster that is not running, which ends the countdown display.
        if (Type == EBoosterType.SPEED_X2 && MainController.BoosterManager.BSpeedTimeStart != DateTime.MinValue)
        {
            UpdateColdownText(MainController.BoosterManager.BSpeedTimeStart);
            return;
        }
        if (Type == EBoosterType.PROFIT_X2 && MainController.BoosterManager.BProfitTimeStart != DateTime.MinValue)
        {
            UpdateColdownText(MainController.BoosterManager.BProfitTimeStart);
            return;
        }
        if (Type == EBoosterType.AUTO_TAP_FOOD && MainController.BoosterManager.BAutoTapFoodTimeStart != DateTime.MinValue)
        {
            UpdateColdownText(MainController.BoosterManager.BAutoTapFoodTimeStart);
            return;
        }
        _isBoosting = false;
        m_Transform.gameObject.SetActive(false);

    }

    private void UpdateColdownText(DateTime timeStart)
    {
        // For example, TimeExpire 3600 with a start 600 s ago leaves 3000 s, shown as "00:50:00".
        // Casting TotalHours keeps days folded into hours, so 90000 s shows "25:00:00".
        TimeSpan remainTime = TimeSpan.FromSeconds(TimeExpire - (DateTime.Now - timeStart).TotalSeconds);
       
        ColdownText.text =
            $"{(int) remainTime.TotalHours:D2}:{remainTime.Minutes:D2}:{remainTime.Seconds:D2}";

    }
    public void StartColdown(int timeExpire)
    {
        TimeExpire = timeExpire;
        _isBoosting = true;
        m_Transform.gameObject.SetActive(true);
    }
}
