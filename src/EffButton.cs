using DG.Tweening;
using UnityEngine;

public class EffButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    private void Update()
    {
    }
}
