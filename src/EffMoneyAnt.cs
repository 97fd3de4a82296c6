/*
 * Shows a floating "+amount" text at a world position. The text rises, fades out, and then resets
 * its alpha and local position and deactivates rather than being destroyed, so the same object can
 * be shown again. When GameProfit is above 1, a magenta "x2" tag is appended using TextMeshPro
 * rich-text tags.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EffMoneyAnt : BaseController
{
    public Text MoneyText;
    public TextMeshPro MoneyTextMesh;
    private Transform m_Transform;
    private Transform MoneyTextTranform;
    private Sequence _seq;

    private void Awake()
    {
        m_Transform = transform;
        MoneyTextTranform = MoneyTextMesh.transform;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void Show(double money, Vector3 objectPos)
    {
        m_Transform.position = objectPos;


        ShowEff(money);
    }

    private void ShowEff(double val)
    {
        if (MainController.GameController.GameProfit > 1)
        {
            MoneyTextMesh.text = "+" + NumberFormatter.MinifyFormat(val) + "<size=1.5><color=#EE45FF>x2</color></size>";
        }
        else
        {
            MoneyTextMesh.text = "+" + NumberFormatter.MinifyFormat(val);
        }

        _seq = DOTween.Sequence();
        // Rises to local y 0.2 over 0.8 s with an OutBack ease, then fades over 0.3 s before
        // DestroyObject runs.
        _seq.Append(MoneyTextTranform.DOLocalMoveY(0.2f, 0.8f).SetEase(Ease.OutBack));
        _seq.Append(MoneyTextMesh.DOFade(0, 0.3f)).OnComplete(DestroyObject);
    }

    private void DestroyObject()
    {
        _seq.Kill();
        // Restoring alpha and position here makes the next Show start visible from the centre.
        MoneyTextMesh.alpha = 1;
        MoneyTextMesh.transform.localPosition = Vector3.zero;
        m_Transform.gameObject.SetActive(false);
    }
}
