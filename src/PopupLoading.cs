/*
 * Shows a spinning loading image with an optional message.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupLoading : BasePopup
{
    [SerializeField]
    public TMP_Text LoadingText;
    [SerializeField]
    public Image LoadingImage;



    public override void Awake()
    {
        base.Awake();
    }

    void Update()
    {
        // Adds 5 degrees about the z axis every frame, so the spin speed depends on the frame
        // rate.
        LoadingImage.transform.eulerAngles += 5 * Vector3.back;
    }

    /// <summary>
    /// Text is set after base.Show. The default empty string clears any earlier message.
    /// </summary>
    public void Show(string loadText= "")
    {
        base.Show();
        LoadingText.text = loadText;
    }
}
