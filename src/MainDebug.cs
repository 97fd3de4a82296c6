/*
 * Debug button that opens the offline earning popup for 7200 seconds, that is two hours.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainDebug : BaseController
{
    public Button LoadNextFood;
    void Start()
    {
        LoadNextFood.onClick.AddListener(() =>
        {
            MainController.PopupController.PopupOfflineEarning.Show(7200);
        });
    }

    void Update()
    {
    }
}
