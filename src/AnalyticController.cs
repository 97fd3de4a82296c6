/*
 * Analytics events only go to the Unity log, as "Analytic: " followed by the event, its one
 * parameter, or a purchase's product and price.
 */
using UnityEngine;

public class AnalyticController : BaseController
{
    public void LogEvent(string eventName)
    {
        Debug.Log("Analytic: " + eventName);
    }

    public void LogEvent(string eventName, string paramName, string paramValue)
    {
        Debug.Log("Analytic: " + eventName + " " + paramName + "=" + paramValue);
    }

    public void LogEventPurchase(string productId, int price)
    {
        Debug.Log("Analytic: purchase " + productId + " price=" + price);
    }
}
