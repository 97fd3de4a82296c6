/*
 * Fades a full-screen image to opaque over 0.3 seconds, loads the named scene once that fade
 * finishes, then fades the image back out over 0.3 seconds.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneTransitionController : BaseController
{
    public Image TransitionImage;

    public override void Awake()
    {
        base.Awake();
        TransitionImage = GetComponent<Image>();
    }

    public void LoadScene(string sceneName)
    {
        TransitionImage.color = new Color(1, 1, 1, 0);
        TransitionImage.DOFade(1f, 0.3f).OnComplete(() =>
        {
            SceneManager.LoadScene(sceneName);
            TransitionImage.DOFade(0f, 0.3f);
        });
    }
}
