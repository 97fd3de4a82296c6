/*
 * A badge that shows a count in NumberText when enabled and hides its game object when disabled.
 */
using UnityEngine.UI;

public class WarningRed : BaseController
{
    public Text NumberText;

    public void Show(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void Enable(int count)
    {
        NumberText.text = count.ToString();
        Show(true);
    }

    public void Disable()
    {
        Show(false);
    }
}
