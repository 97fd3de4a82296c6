/*
 * Fills the icon and name from the given ant's parameters, then opens the popup.
 */
using UnityEngine.UI;

public class PopupUnlockNewAnt : BasePopup
{
    public Image Icon;
    public Text NameText;

    public void Show(AntEntity.Param ant)
    {
        Icon.sprite = ant.Icon;
        NameText.text = ant.Name;
        base.Show();
    }
}
