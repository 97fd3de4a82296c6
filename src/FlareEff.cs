/*
 * Spins its own transform one full turn around z every 5 s, linearly and forever, starting in
 * Start.
 */
using DG.Tweening;
using UnityEngine;

public class FlareEff : MonoBehaviour
{
    void Start()
    {
        transform.DORotate(new Vector3(0f, 0f, 360f), 5f, RotateMode.FastBeyond360).SetLoops(-1,LoopType.Incremental).SetEase(Ease.Linear);
    }
    
    void Update()
    {
        
    }
}
