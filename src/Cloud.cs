/*
 * Plays a cloud transition. Start records each CloudGroup child's x and then moves all of them
 * off-screen to x = ±10. Run slides them back to their recorded x while the blur fades to 0.8,
 * then after 2.5 s slides them off to the opposite side while the blur fades out. The recorded x
 * values must exist before Run, which Start ensures.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Cloud : BaseController
{
    public SpriteRenderer BackgroundBlur;
    public Transform CloudGroup;
    private float[] CloudChildOriginX;
    private int FromSide;

    private void Start()
    {
        var idx = 0;
        CloudChildOriginX = new float[CloudGroup.childCount];
        foreach (Transform child in CloudGroup)
        {
            CloudChildOriginX[idx] = child.position.x;
            idx++;
        }

        SetFromSide();
    }

    private void Update()
    {
    }

    public void SetFromSide()
    {
        
        // Random.Range(0, 2) returns 0 or 1, so FromSide becomes -1 or 1.
        FromSide = Random.Range(0, 2) > 0 ? 1 : -1;
        foreach (Transform child in CloudGroup)
        {
            child.position = new Vector2(10 * FromSide, child.position.y);
        }

        BackgroundBlur.DOFade(0, 0.1f);
    }

    public void Run()
    {
        StartCoroutine(AnimationCloud());
    }

    private IEnumerator AnimationCloud()
    {
        BackgroundBlur.DOFade(0.8f, 1.5f);
        var index = 0;
        foreach (Transform child in CloudGroup)
        {
            child.DOMoveX(CloudChildOriginX[index], 1.5f);
            index++;
        }

        yield return new WaitForSeconds(2.5f);
        BackgroundBlur.DOFade(0, 1.5f);
        index = 0;
        foreach (Transform child in CloudGroup)
        {
            // Exits on the mirrored side. For example, clouds entering from x 10 leave toward x
            // -10.
            child.DOMoveX((10 * FromSide) * -1, 1.5f);
            index++;
        }

        // Flipping FromSide makes the next Run enter from the side the clouds just left, without
        // calling SetFromSide again.
        FromSide *= -1;
    }
}
