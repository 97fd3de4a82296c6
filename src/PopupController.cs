/*
 * Holds one instance of each popup. An instance is created the first time its property is read: it
 * is built from a prefab named after its type, parented under this controller, given a back
 * reference and deactivated. HideAllPopup only touches popups that already exist and are showing,
 * so it never creates one.
 */
using UnityEngine;

public class PopupController : BaseController
{
    /// <summary>
    /// HideInInspector keeps these fields out of SceneBuilder.Fill, so they stay null until their
    /// property first builds the popup.
    /// </summary>
    [HideInInspector] public PopupAlert _popupAlert;
    [HideInInspector] public PopupAnt _popupAnt;
    [HideInInspector] public PopupBoosterTransport _popupBoosterTransport;
    [HideInInspector] public PopupLevelUp _popupLevelUp;
    [HideInInspector] public PopupLoading _popupLoading;
    [HideInInspector] public PopupMap _popupMap;
    [HideInInspector] public PopupOfflineEarning _popupOfflineEarning;
    [HideInInspector] public PopupPurchaseSuccess _popupPurchaseSuccess;
    [HideInInspector] public PopupRewardGem _popupRewardGem;
    [HideInInspector] public PopupShop _popupShop;
    [HideInInspector] public PopupUnlockFeature _popupUnlockFeature;
    [HideInInspector] public PopupUnlockNewAnt _popupUnlockNewAnt;

    public PopupAlert PopupAlert { get { return GetPopup(ref _popupAlert); } }
    public PopupAnt PopupAnt { get { return GetPopup(ref _popupAnt); } }
    public PopupBoosterTransport PopupBoosterTransport { get { return GetPopup(ref _popupBoosterTransport); } }
    public PopupLevelUp PopupLevelUp { get { return GetPopup(ref _popupLevelUp); } }
    public PopupLoading PopupLoading { get { return GetPopup(ref _popupLoading); } }
    public PopupMap PopupMap { get { return GetPopup(ref _popupMap); } }
    public PopupOfflineEarning PopupOfflineEarning { get { return GetPopup(ref _popupOfflineEarning); } }
    public PopupPurchaseSuccess PopupPurchaseSuccess { get { return GetPopup(ref _popupPurchaseSuccess); } }
    public PopupRewardGem PopupRewardGem { get { return GetPopup(ref _popupRewardGem); } }
    public PopupShop PopupShop { get { return GetPopup(ref _popupShop); } }
    public PopupUnlockFeature PopupUnlockFeature { get { return GetPopup(ref _popupUnlockFeature); } }
    public PopupUnlockNewAnt PopupUnlockNewAnt { get { return GetPopup(ref _popupUnlockNewAnt); } }

    // Creates the popup from Prefabs/Popup/<type name> the first time, hidden until its Show.
    private T GetPopup<T>(ref T popup) where T : BasePopup
    {
        if (popup == null)
        {
            // The path comes from the type name, so PopupShop loads "Prefabs/Popup/PopupShop".
            // SceneBuilder registers one such prefab for each popup field here.
            popup = InstantiatePrefab("Prefabs/Popup/" + typeof(T).Name).GetComponent<T>();
            popup.transform.SetParent(transform);
            popup.PopupController = this;
            popup.gameObject.SetActive(false);
        }
        return popup;
    }

    public void HideAllPopup()
    {
        // Reads the fields rather than the properties, so that hiding never instantiates a popup.
        BasePopup[] popups =
        {
            _popupAlert, _popupAnt, _popupBoosterTransport, _popupLevelUp, _popupLoading, _popupMap,
            _popupOfflineEarning, _popupPurchaseSuccess, _popupRewardGem, _popupShop, _popupUnlockFeature, _popupUnlockNewAnt
        };
        foreach (BasePopup popup in popups)
        {
            if (popup != null && popup.IsShowing)
            {
                popup.Hide();
            }
        }
    }
}
