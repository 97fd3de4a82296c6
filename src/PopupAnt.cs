/*
 * Lists either the ants on the current land or all nests in one tabbed popup. The tab focus
 * callback registered in Awake picks which list to rebuild. Both lists are rebuilt the same way:
 * the container's old children are destroyed, then one item prefab is created per dictionary entry
 * in key order. Show hides the nest tab until the nest-upgrade feature is unlocked, then chooses
 * the starting tab. The nest warning badge is refreshed when the ant list is built and switched
 * off when the nest list is built.
 */
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class PopupAnt : BasePopup
{
    [SerializeField]
    public Tab Tabs;
    [SerializeField]
    public GameObject AntListObject;

    [SerializeField]
    public GameObject NestListObject;
    [SerializeField]
    public GameObject WarningNestUpgrade;

    public override void Awake()
    {
        // Tab 0 rebuilds the ant list and any other tab value rebuilds the nest list. The callback
        // is registered before base.Awake runs.
        Tabs.SetFocusCallBack(()=> {
            if (Tabs.Value == 0)
            {
                Init();
            }
            else
            {
                InitNest();
            }
        });
        base.Awake();
    }
    public override void Start()
    {
        base.Start();
    }
    void Update()
    {

    }

    public void Show(bool isOpenAntPopup = true)
    {
        // The nest tab's button is set active or inactive on every Show, so it appears once the
        // feature unlocks.
        if (!BaseController.MainController.GameFlowController.IsUnlockedFeature(EUnlockFeature.NEST_UPGRADE))
        {
            Tabs.Buttons[1].gameObject.SetActive(false);
        }
        else
        {
            Tabs.Buttons[1].gameObject.SetActive(true);
        }
        // isOpenAntPopup true selects tab 0 (ants) and false selects tab 1 (nests).
        Tabs.SetFocus(isOpenAntPopup? 0 : 1);
        base.Show();
    }
    private void CheckWarningNestUpgrade()
    {
        // The badge shows whatever the warning controller reports for nests.
        WarningNestUpgrade.GetComponent<WarningRed>().Show(BaseController.MainController.WarningController.CheckNestWarning());
    }
    /// <summary>
    /// Rebuilds the ant list. Ants are visited in ascending key order, and only ants whose LandId
    /// equals the map's current land get an item, so another land's ants never appear.
    /// </summary>
    public void Init()
    {
        ClearAllItem();
        foreach (var item in DataManager.Instance.AntDictionary.OrderBy(key=>key.Key))
        {
            if (item.Value.LandId == BaseController.MainController.MapManager.CurrentLandId)
            {
                AntItem antItem = BaseController.InstantiatePrefab("Prefabs/Popup/Component/AntItem").GetComponent<AntItem>();
                // Each new item is parented under the list container and its scale is reset to one
                // after parenting.
                antItem.gameObject.transform.SetParent(AntListObject.transform);
                antItem.transform.localScale = Vector3.one;
                antItem.SetInfo(item.Value.AntId, item.Value);
            }
        }
        CheckWarningNestUpgrade();
    }
    public void RefreshInfo()
    {
        // Updates the existing items in place without rebuilding. Children that have no AntItem
        // are skipped.
        foreach (Transform child in AntListObject.transform) {
            var antItem = child.GetComponent<AntItem>();
            if (antItem!=null)
            {
                antItem.UpdateInfo();
            }
        }
    }
    public void ClearAllItem()
    {
        foreach (Transform child in AntListObject.transform) {
            // Unity's Destroy takes effect at the end of the frame, so the old items still sit
            // under the container for the rest of this frame.
            Destroy(child.gameObject);
        }
    }
    /// <summary>
    /// Rebuilds the nest list from every NestDictionary entry in key order, with no land filter,
    /// then turns the nest warning badge off.
    /// </summary>
    public void InitNest()
    {
        ClearAllItemNest();
        foreach (var item in DataManager.Instance.NestDictionary.OrderBy(key => key.Key))
        {
            NestItem nestItem = BaseController.InstantiatePrefab("Prefabs/Popup/Component/NestItem").GetComponent<NestItem>();
            nestItem.gameObject.transform.SetParent(NestListObject.transform);
            nestItem.transform.localScale = Vector3.one;
            nestItem.SetInfo(item.Value.NestId, item.Value);
            
        }
        WarningNestUpgrade.GetComponent<WarningRed>().Show(false);
    }
    public void RefreshInfoNest()
    {
        // Updates nest items in place, skipping children without a NestItem.
        foreach (Transform child in NestListObject.transform)
        {
            if (child.GetComponent<NestItem>() != null)
            {
                child.GetComponent<NestItem>().UpdateInfo();
            }
        }
    }
    public void ClearAllItemNest()
    {
        foreach (Transform child in NestListObject.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
