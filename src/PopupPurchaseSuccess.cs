/*
 * A popup that inherits all its behaviour from BasePopup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPurchaseSuccess : BasePopup
{
    public PopupPurchaseSuccess()
    {
    }
}
