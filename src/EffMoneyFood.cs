/*
 * Shows a one-shot "+amount" popup. It rises to local y 1.4 over 1.2 s, fades over 0.3 s, and then
 * destroys its own game object, so a new instance is needed for every use.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EffMoneyFood : MonoBehaviour
{
    public Text MoneyText;
    public TextMeshPro MoneyTextMesh;
    private Transform m_Transform;
    private Transform MoneyTextTranform;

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
        MoneyTextMesh.text = "+" + NumberFormatter.MinifyFormat(val);
        // The sequence is not stored because the object is destroyed when it ends.
        var seq = DOTween.Sequence();
        seq.Append(MoneyTextTranform.DOLocalMoveY(1.4f, 1.2f).SetEase(Ease.OutBack));
        seq.Append(MoneyTextMesh.DOFade(0, 0.3f)).OnComplete(DestroyObject);
    }

    private void DestroyObject()
    {
        Destroy(m_Transform.gameObject);
    }
}
