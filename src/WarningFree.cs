/// <summary>
/// Shows or hides its own game object on request.
/// </summary>
public class WarningFree : BaseController
{
    public void Show(bool isShow)
    {
        gameObject.SetActive(isShow);
    }
}
