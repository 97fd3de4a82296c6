using DG.Tweening;
using UnityEngine;

public class SlidePopup : BasePopup
{
    // Slides the dialog up from below the screen instead of scaling it.
    protected override void ShowEffect()
    {
        BackgroundBlur.color = BlurColor;
        ContentDialog.transform.localScale = Vector3.one;
        ContentDialog.transform.localPosition = new Vector3(0, -CONST.SCREEN_HEIGHT, 0);
        contentTweener = ContentDialog.transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutBack).OnComplete(OnShowComplete);
    }
}
