/*
 * Implements IBilling with no store behavior. Hook and lifecycle methods do nothing, price lookups
 * return the caller's default, and both Purchase overloads return IAP_REQUEST_SUCESS without
 * starting any purchase.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppleBilling : IBilling
{
    public AppleBilling()
    {
        
    }
    public void Initialize()
    {
        
    }
    public void UnHookWFromBillingSystem()
    {
        
    }
    public void HookWithBillingSystem()
    {
        
    }
    void PopulatePids()
    {
        
    }
    public string GetFormattedPriceFor(PurchaseData data, string defaultPrice)
    {
        return GetFormattedPriceFor(data.PurchaseID, defaultPrice);
    }
    /// <summary>
    /// No store prices are fetched, so defaultPrice is always returned.
    /// </summary>
    public string GetFormattedPriceFor(string id, string defaultPrice)
    {
        return defaultPrice;
    }
    public string Purchase(string id, Dictionary<string, object> purchaseDict)
    {
        return Constant.IAP_REQUEST_SUCESS;
    }
    public string Purchase(PurchaseData pData, Dictionary<string, object> purchaseDict)
    {
        return Constant.IAP_REQUEST_SUCESS;
    }
    public void OnResume()
    {
        
    }
}
