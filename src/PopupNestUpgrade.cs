/*
 * Lists every nest as an item, rebuilding the list each time the popup is shown. Init destroys the
 * old children and creates one NestItem per NestDictionary entry in key order. RefreshInfo updates
 * the existing items in place.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class PopupNestUpgrade : BasePopup
{
    [SerializeField]
    public GameObject NestListObject;
    
    public override void Start()
    {
        base.Start();
    }
    void Update()
    {

    }

    public override void Show()
    {
        // The list is rebuilt before base.Show so the items exist when the popup appears.
        Init();
        base.Show();
    }
    public void Init()
    {
        ClearAllItem();
        foreach (var item in DataManager.Instance.NestDictionary.OrderBy(key => key.Key))
        {
            NestItem nestItem = BaseController.InstantiatePrefab("Prefabs/Popup/Component/NestItem").GetComponent<NestItem>();
            nestItem.gameObject.transform.SetParent(NestListObject.transform);
            nestItem.transform.localScale = Vector3.one;
            nestItem.SetInfo(item.Value.NestId, item.Value);

        }
    }
    public void RefreshInfo()
    {
        foreach (Transform child in NestListObject.transform)
        {
            // Unlike the ant popup's refresh, this loop calls UpdateInfo on every child without
            // checking for a NestItem.
            child.GetComponent<NestItem>().UpdateInfo();
        }
    }
    public void ClearAllItem()
    {
        foreach (Transform child in NestListObject.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
