/*
 * Controls the marker on a map tile, which exposes a goto control for unlocked lands and unlock
 * controls for locked ones. Every label and button is duplicated for a left and a right layout.
 * Init binds the land and fills all texts. Exactly one of SetUnlocked, SetWaitUnlockByLevel or
 * SetWaitUnlockByMoney then picks which objects are visible. The money state also starts a looping
 * wobble tween, and KillEff stops it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapPoint : BaseController
{
    [Header("List Object")]
    public GameObject GotoObject;
    public GameObject UnlockObject;

    public GameObject WaitLevelUnlockObjectLeft;
    public GameObject WaitPriceUnlockObjectLeft;

    public GameObject WaitLevelUnlockObjectRight;
    public GameObject WaitPriceUnlockObjectRight;

    [Header("Goto")]
    public Button ButtonGoto;
    public Text NameMapText;
    public Text NameMapUnlockText;

    [Header("Unlock")]
    public Text GotoMapLeftText;
    public Text GotoMapRightText;
    public Text LevelUnlockLeftText;
    public Text LevelUnlockRightText;
    public Button ButtonUnlockLeft;
    public Button ButtonUnlockRight;
    public Text PriceUnlockLeftText;
    public Text PriceUnlockRightText;

    [Header("Left/Right")]
    public GameObject LeftObject;
    public GameObject RightObject;

    //Var
    private LandEntity.Param _landEntity;
    /// <summary>
    /// Holds the tween sequence so that KillEff can stop it before any new effect starts.
    /// </summary>
    private Sequence _seqRotateMoneyUnlock;

    // Start is called before the first frame update
    private void Start()
    {
        // The listeners read _landEntity when clicked, so Init must have run first. Both unlock
        // buttons trigger the same land unlock.
        ButtonGoto.onClick.AddListener(() =>
        {
            BaseController.MainController.MapManager.ChangeLand(_landEntity.LandId, false);
        });

        ButtonUnlockLeft.onClick.AddListener(() =>
        {
            BaseController.MainController.MapManager.UnlockLand(_landEntity.LandId);
        });

        ButtonUnlockRight.onClick.AddListener(() =>
        {
            BaseController.MainController.MapManager.UnlockLand(_landEntity.LandId);
        });
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Init(LandEntity.Param land)
    {
        _landEntity = land;

        NameMapText.text = _landEntity.Name;
        NameMapUnlockText.text = _landEntity.Name;

        GotoMapLeftText.text = "Go to " + _landEntity.Name;
        GotoMapRightText.text = "Go to " + _landEntity.Name;
        LevelUnlockLeftText.text = "Unlock\nLevel " + _landEntity.LevelUnlock;
        LevelUnlockRightText.text = "Unlock\nLevel " + _landEntity.LevelUnlock;
        PriceUnlockLeftText.text = "$" + NumberFormatter.MinifyFormatSix(_landEntity.PriceUnlock, true);
        PriceUnlockRightText.text = "$" + NumberFormatter.MinifyFormatSix(_landEntity.PriceUnlock, true);

        // Stops any running wobble, so a tile re-initialised into a different state does not keep
        // animating.
        KillEff();
    }

    public void SetWaitUnlockByLevel()
    {
        GotoObject.SetActive(false);
        UnlockObject.SetActive(true);

        WaitLevelUnlockObjectLeft.SetActive(true);
        WaitPriceUnlockObjectLeft.SetActive(false);

        WaitLevelUnlockObjectRight.SetActive(true);
        WaitPriceUnlockObjectRight.SetActive(false);
    }

    public void SetWaitUnlockByMoney()
    {
        GotoObject.SetActive(false);
        UnlockObject.SetActive(true);

        WaitLevelUnlockObjectLeft.SetActive(false);
        WaitPriceUnlockObjectLeft.SetActive(true);

        WaitLevelUnlockObjectRight.SetActive(false);
        WaitPriceUnlockObjectRight.SetActive(true);

        EffUnlockByMoney();
    }

    public void SetUnlocked()
    {
        GotoObject.SetActive(true);
        UnlockObject.SetActive(false);
    }

    private void EffUnlockByMoney()
    {
        KillEff();
        // Each active side is first tilted 1 degree, then tweened to the opposite 1-degree angle
        // over one second. A loop count of -1 with Yoyo repeats this back and forth forever, and
        // the left and right sides swing in mirror image.
        _seqRotateMoneyUnlock = DOTween.Sequence();
        if (LeftObject.activeSelf)
        {
            LeftObject.transform.Rotate(new Vector3(0, 0, 1));
            LeftObject.transform.DORotate(new Vector3(0, 0, -1), 1f).SetLoops(-1, LoopType.Yoyo);
        }
        if (RightObject.activeSelf)
        {
            RightObject.transform.Rotate(new Vector3(0, 0, -1));
            RightObject.transform.DORotate(new Vector3(0, 0, 1), 1f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    private void KillEff()
    {
        if (_seqRotateMoneyUnlock != null)
            _seqRotateMoneyUnlock.Kill();
        // DOKill stops every tween targeting these transforms, including the infinite rotation
        // loops started in EffUnlockByMoney.
        LeftObject.transform.DOKill();
        RightObject.transform.DOKill();
    }
}
