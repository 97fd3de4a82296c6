/*
 * Drives a tutorial pointer whose "Finger" child bobs up 30 units and back, 0.5 s each way,
 * forever. Awake finds the "Finger" and "GroupText" children by name, so both must exist. Show
 * moves the pointer, toggles the text and restarts the bob, and Disable stops the bob and hides
 * the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FingerPoint : BaseController
{
    private Transform m_Transform;
    private Transform m_Finger;
    private Image m_Image;
    private GameObject m_GroupText;
    private Vector3 _originFingerPos;

    private Sequence _seqPoint;

    private void Awake()
    {
        m_Transform = transform;
        m_Finger = m_Transform.Find("Finger");
        m_GroupText = m_Transform.Find("GroupText").gameObject;
        m_Image = m_Finger.GetComponent<Image>();
    }

    private void Start()
    {
        // The origin is saved once, so every restarted bob oscillates around the finger's initial
        // local y.
        _originFingerPos = m_Finger.localPosition;
        EffPoint();
    }

    public void Show(Vector2 pos, bool isShowText = false, bool isDirectionUp = true)
    {
        m_Transform.position = pos;
        m_GroupText.SetActive(isShowText);
        EffPoint();
    }

    private void Update()
    {
    }

    private void EffPoint()
    {
        m_Transform.gameObject.SetActive(true);

        // Killing the previous sequence stops repeated Show calls from stacking several looping
        // bobs.
        _seqPoint?.Kill();
        _seqPoint = DOTween.Sequence();
        _seqPoint.Append(m_Finger.DOLocalMoveY(_originFingerPos.y + 30, 0.5f).SetEase(Ease.Linear))
            .Append(m_Finger.DOLocalMoveY(_originFingerPos.y, 0.5f).SetEase(Ease.Linear)).SetLoops(-1);
    }

    public void Disable()
    {
        _seqPoint.Kill();
        m_Transform.gameObject.SetActive(false);
    }
}
