/*
 * Runs a clickable booster carrier along a waypoint path every 60 to 89 seconds. ShowAndPlay rolls
 * a booster id, loads its type and id from DataManager, and tweens the object through the
 * positions of ListWayPont's children. Finishing the path or clicking calls CatchedAndReset, which
 * stops the tweens, parks the object at (-4, 5) and hides the flare. Both public entry points call
 * StopAllCoroutines before starting Looping, so only one timer chain runs.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Debug = UnityEngine.Debug;


public class BoosterTransport : BaseController
{
    public GameObject ListWayPont;
    public GameObject FlareEff;
    private Transform m_Transform;

    private EBoosterType _type;
    private int _boosterId;

    private void Awake()
    {
        m_Transform = transform;
    }

    private void Start()
    {
      
    }

    private void Update()
    {
    
    }

    public void ActiveAndFirstTimeToShow()
    {
        StopAllCoroutines();
        ShowAndPlay();
        RunEffectFirstTime();
        StartCoroutine(Looping());
    }

    private void RunEffectFirstTime()
    {
        FlareEff.SetActive(true);
        var idx = 0;
        // The first child spins +360 degrees every 5 s and the rest spin -360 degrees every 8 s.
        // All of them loop forever until DisableEffectFirstTime kills their tweens.
        foreach (Transform child in FlareEff.transform)
        {
            if (idx == 0)
            {
                Debug.Log(child.gameObject.name);
                child.DORotate(new Vector3(0f, 0f, 360f), 5f, RotateMode.FastBeyond360).SetLoops(-1,LoopType.Incremental).SetEase(Ease.Linear);
            }
            else
            {
                child.DORotate(new Vector3(0f, 0f, -360f), 8f, RotateMode.FastBeyond360).SetLoops(-1,LoopType.Incremental).SetEase(Ease.Linear);
            }

            idx++;

        }
    }
    private void DisableEffectFirstTime()
    {
        FlareEff.SetActive(false);
        foreach (Transform child in FlareEff.transform)
        {
            child.DOKill();
        }
    }

    
    public void ActiveBoosterTransport()
    {
        StopAllCoroutines();
        StartCoroutine(Looping());
    }

    private void OnMouseDown()
    {
        CatchedAndReset();
        MainController.PopupController.PopupBoosterTransport.Show(_boosterId);
    }

    private void ShowAndPlay()
    {
        // An int Random.Range excludes its max, so the roll is 1 to 100. Rolls 1-40 give id 3
        // (40%), 41-65 give id 1 (25%), 66-90 give id 2 (25%), and 91-100 give id 4 (10%). For
        // example, a roll of 72 gives id 2.
        var number = Random.Range(1, 101);

        var id = 3;
        if (number <= 40)
        {
            id = 3;
        }

        if (number > 40 && number <= 65)
        {
            id = 1;
        }

        if (number > 65 && number <= 90)
        {
            id = 2;
        }

        if (number > 90 && number <= 100)
        {
            id = 4;
        }

        // While the first-time flag is set, it overrides the roll and always gives booster id 1.
        if (MainController.BoosterManager.IsBoosterActiveFirstTime)
        {
            id = 1;
        }
        
        var param = DataManager.Instance.GetBoosterParam(id);
        _type = param.Type;
        _boosterId = param.BoosterId;
        StartCoroutine(RunOnScreen());
    }

    IEnumerator RunOnScreen()
    {
        var listWayPoint = new List<Vector3>();

        foreach (Transform point in ListWayPont.transform)
        {
            listWayPoint.Add(point.position);
        }

        // Follows a 25 s Catmull-Rom path through the waypoints in child order. When it completes,
        // the object is reset off-path.
        m_Transform.DOPath(listWayPoint.ToArray(), 25f, PathType.CatmullRom, PathMode.TopDown2D, 10, Color.red)
            .OnComplete(() =>
            {
                CatchedAndReset();
            });

        yield break;
    }


    private void CatchedAndReset()
    {
        // The path tween must be killed before repositioning, or it would keep overwriting the
        // position on the next frames.
        m_Transform.DOKill();

        var pos = new Vector3(-4, 5);
        m_Transform.position = pos;
        DisableEffectFirstTime();
    }

    IEnumerator Looping()
    {
        // An int Random.Range gives a whole-second delay of 60 to 89 seconds.
        yield return new WaitForSeconds(Random.Range(60, 90));
        CatchedAndReset();
        ShowAndPlay();
        // Looping restarts itself, so the carrier reappears indefinitely until StopAllCoroutines
        // is called.
        StartCoroutine(Looping());
    }
}
