/*
 * Drives a tap hint. A circle grows from 0.2 to 1.1 scale over 1 s while its alpha rises to 1 in
 * the first 0.4 s and falls back to 0.3 from 0.6 s. It then snaps back to 0.2 and repeats forever.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FingerTap : BaseController
{
    private Transform m_Transform;
    [SerializeField] private Image m_Finger;
    [SerializeField] private Image m_Circle;

    private Sequence _seqTap;

    private void Awake()
    {
        m_Transform = transform;
    }

    private void Start()
    {
        EffTap();
    }

    private void Update()
    {
    }

    public void Show(Vector2 pos)
    {
        m_Transform.position = pos;

        EffTap();
    }

    private void EffTap()
    {
        // Resetting scale and alpha first makes every restart begin from the same frame.
        m_Circle.transform.localScale = Vector2.one * 0.2f;
         m_Circle.color = new Color(1, 1, 1, 0.3f);

        // The old sequence is killed so Show can restart without two loops fighting over the
        // circle.
        _seqTap?.Kill();
        _seqTap = DOTween.Sequence();
        _seqTap.Append(m_Circle.transform.DOScale(1.1f, 1.0f).OnComplete(() =>
        {
            m_Circle.transform.localScale = Vector2.one * 0.2f;
        }) ).Insert(0, m_Circle.DOFade(1, 0.4f)).Insert(0.6f, m_Circle.DOFade(0.3f, 0.4f)).SetLoops(-1);
    }

    public void Disable()
    {
        m_Transform.gameObject.SetActive(false);
        _seqTap.Kill();
    }
}
