/*
 * Base class for popups: showing and hiding toggle the popup's own GameObject, and Start wires the
 * optional background and close buttons to Hide. Show fades the background Image from transparent
 * to its starting colour while DOTween scales the content from 0.6 up to full size. Awake must run
 * before Show, because it caches that Image and the colour the fade returns to.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BasePopup : BaseController
{
    public delegate void CallBack();
    [HideInInspector]
    public PopupController PopupController;
    [HideInInspector]
    public Action OnShow;
    [HideInInspector]
    public Action OnHide;

    public Button CloseBG;
    public Button CloseButton;
    public GameObject ContentDialog;

    protected Image BackgroundBlur;

    protected Tweener contentTweener;
    protected Tweener backgroundBlurTweener;

    protected Color BlurColor;

    float backgroundAlpha = 0.5f;

    public virtual void Awake()
    {
        BackgroundBlur = GetComponent<Image>();
        BlurColor = BackgroundBlur.color;
    }

    public override void Start()
    {
        if (CloseBG != null)
        {
            CloseBG.onClick.AddListener(Hide);
        }
        if (CloseButton != null)
        {
            CloseButton.onClick.AddListener(Hide);
        }
    }

    public bool IsShowing
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    public virtual void Hide()
    {
        IsShowing = false;
        InvokeAction(OnHide);
    }

    public virtual void Show()
    {
        // The popup moves to the front of its parent's draw order even when it is already showing,
        // so a repeated Show still brings it forward.
        transform.SetAsLastSibling();
        if (IsShowing)
            return;

        IsShowing = true;
        // Besides killing running tweens, this resets the background to clear and the content
        // scale to 0.6, which gives ShowEffect its starting state.
        StopAllTweens();
        ShowEffect();
        InvokeAction(OnShow);
    }

    protected virtual void ShowEffect()
    {
        BackgroundBlur.color = new Color(BlurColor.r, BlurColor.g, BlurColor.b, 0);
        backgroundBlurTweener = BackgroundBlur.DOColor(BlurColor, 0.3f);
        contentTweener = ContentDialog.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).OnComplete(OnShowComplete);
    }

    protected virtual void StopAllTweens()
    {
        if (contentTweener != null)
            contentTweener.Kill(false);
        if (backgroundBlurTweener != null)
            backgroundBlurTweener.Kill(false);

        BackgroundBlur.color = new Color(0, 0, 0, 0);
        ContentDialog.transform.localScale = Vector3.one * 0.6f;
    }

    protected virtual void OnShowComplete()
    {
    }


}
