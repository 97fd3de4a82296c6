/*
 * Sets how the buy/upgrade ant button looks in three modes: active through SetInfo, disabled, and
 * maxed. Each mode toggles the cover, the max marker, the icons and whether the button is
 * interactable. EffectClick plays a punch-scale on the main icon. It first kills any running punch
 * and restores the scale saved in Start, so rapid clicks never compound the scale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ButtonBuyAnt : BaseController
{
    public Image MainIcon;
    public Image SubIcon;
    public GameObject DisableCover;
    public GameObject MaxObject;
    private Button m_Button;
    private Tween m_Tween;
    /// <summary>
    /// Captured in Start and restored by ResetScale before and after each punch.
    /// </summary>
    private Vector3 _originScale;
    private void Awake()
    {
        m_Button = GetComponent<Button>();
    }

    private void Start()
    {
        _originScale = MainIcon.transform.localScale;
    }

    public void EffectClick()
    {
        if (m_Tween != null)
        {
            m_Tween.Kill();
        }

        // A killed punch can leave the icon mid-scale, so the scale is restored before starting a
        // new one.
        ResetScale();

        // Punches by 0.2 in x and y for 0.5 s with vibrato 10 and elasticity 1, then restores the
        // saved scale.
        m_Tween = MainIcon.transform.DOPunchScale(new Vector3(0.2f, 0.2f), 0.5f, 10, 1).OnComplete(ResetScale);
    }

    private void ResetScale()
    {
        MainIcon.transform.localScale = _originScale;
    }

    public void SetInfo(Sprite mainIcon, ESpendType type, bool isUnlockNewAnt)
    {
        // Clearing the disabled or max look first means SetInfo works right after SetDisable or
        // SetMax.
        SetActive();
        MainIcon.sprite = mainIcon;
        if (type == ESpendType.BUY)
        {
            SubIcon.sprite = Resources.Load<Sprite>("Images/GameplayUI/PlusIcon");
            // When buying unlocks a new ant, the icon is tinted black at 70% alpha; otherwise it
            // shows in full colour.
            MainIcon.color = isUnlockNewAnt ? new Color(0, 0, 0, 0.7f) : Color.white;
        }
        else
        {
            SubIcon.sprite = Resources.Load<Sprite>("Images/GameplayUI/co_upgrade");
            MainIcon.color = Color.white;
        }
    }

    public void SetDisable()
    {
        DisableCover.SetActive(true);
        SubIcon.gameObject.SetActive(false);
        MainIcon.gameObject.SetActive(true);
        MainIcon.sprite = Resources.Load<Sprite>("Images/GameplayUI/AntSpawmIcon");
        MainIcon.color = Color.white;
        MaxObject.SetActive(false);
        m_Button.interactable = false;
    }

    public void SetMax()
    {
        DisableCover.SetActive(true);
        MaxObject.SetActive(true);
        MainIcon.gameObject.SetActive(false);
        SubIcon.gameObject.SetActive(false);
        m_Button.interactable = false;
    }

    private void SetActive()
    {
        DisableCover.SetActive(false);
        MaxObject.SetActive(false);
        MainIcon.gameObject.SetActive(true);
        SubIcon.gameObject.SetActive(true);
        m_Button.interactable = true;
    }
}
