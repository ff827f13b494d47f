/*
 * Sells and restores Google Play in-app products through the Prime31 billing plugin. Initialize
 * builds the SKU list and registers a file-copy listener, then HookWithBillingSystem subscribes to
 * store events and starts billing. Once billing is reported supported, an inventory query fills
 * the cached SKU details and the user's owned purchases. A successful purchase does several
 * things: it reads a per-product JSON pack, unlocks the listed items in the saved data files, sets
 * a bit in the PurchaseMask value in SecurePlayerPrefs, raises purchase events and sends
 * analytics. When file copying completes, owned purchases whose mask bit is missing are replayed
 * through the same success handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class AndroidBilling : IBilling
{
    /// <summary>
    /// Product ids sent to the store for inventory queries and purchases. They are matched by their
    /// last dot-separated token everywhere else.
    /// </summary>
    List<string> m_pszSkus = null;
    /// <summary>
    /// Set to true only by HandlebillingSupportedEvent. Purchases and localized prices are refused
    /// until then.
    /// </summary>
    bool m_bBillingAllowed;
    /// <summary>
    /// Store details for each SKU, appended by every successful inventory query. Price formatting
    /// and revenue tracking look products up here.
    /// </summary>
    List<Prime31.GoogleSkuInfo> m_pszSkuList;
    /// <summary>
    /// The owned purchases from the latest inventory query, replaced wholesale each time.
    /// OnCopyComplete walks this list to restore unlocks.
    /// </summary>
    List<Prime31.GooglePurchase> m_pszPurchasedItems;
    /// <summary>
    /// Context dictionary from the most recent Purchase call. It is forwarded with the completed
    /// and canceled analytics events.
    /// </summary>
    Dictionary<string, object> UpsightDict;
    string m_sPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    public AndroidBilling()
    {

    }
    /// <summary>
    /// The event handlers read the lists created here (HandlebillingSupportedEvent calls
    /// m_pszSkus.ToArray()), so this has to run before HookWithBillingSystem.
    /// </summary>
    public void Initialize()
    {
        m_bBillingAllowed = false;
        
        m_pszSkus = new List<string>();
        m_pszPurchasedItems = new List<Prime31.GooglePurchase>();
        m_pszSkus.Add("com.calvirel.eah.storybook");
        m_pszSkus.Add("com.calvirel.eah.storybook2");
        m_pszSkus.Add("com.calvirel.eah.puzzle");
        m_pszSkus.Add("com.calvirel.eah.character");
        m_pszSkus.Add("com.calvirel.eah.mirror");
        m_pszSkus.Add("com.calvirel.eah.art");
        m_pszSkus.Add("com.calvirel.eah.art.halfoff");
        m_pszSkus.Add("com.calvirel.eah.winterpack");
        m_pszSkus.Add("com.calvirel.eah.character2");
        m_pszSkuList = new List<Prime31.GoogleSkuInfo>();
        UpsightDict = new Dictionary<string, object>();
        // OnCopyComplete reads m_pszPurchasedItems, which stays empty until an inventory query
        // succeeds. A copy event before that restores nothing.
        EventHandler.AddListener(EEventID.EVENT_FILE_COPY_COMPLETED, OnCopyComplete);
    }
    public void HookWithBillingSystem()
    {
        Prime31.GoogleIABManager.billingSupportedEvent += HandlebillingSupportedEvent;
        Prime31.GoogleIABManager.purchaseSucceededEvent += HandlepurchaseSucceededEvent;
        Prime31.GoogleIABManager.queryInventorySucceededEvent += HandleQueryInventorySucceededEvent;
        Prime31.GoogleIABManager.queryInventoryFailedEvent += HandleQueryInventoryFailedEvent;
        Prime31.GoogleIABManager.purchaseFailedEvent += HandlePurchaseFailedEvent;
        // Subscribing before init means a handler is already attached when the billing-supported
        // event is raised.
        Prime31.GoogleIAB.init(m_sPublicKey);
    }

    /// <summary>
    /// Reports a canceled or failed purchase under StoreHandler.PData.PurchaseID rather than
    /// anything in msg or response. The "halfoff" id is reported under the label "art_discount". It
    /// then sends and resets the time-spent measure.
    /// </summary>
    void HandlePurchaseFailedEvent(string msg, int response)
    {
        if (StoreHandler.PData.PurchaseID == "halfoff")
        {
            MyUpsightPlugin.FireUpsightEvent("canceled", "iap", "purchase", "art_discount", 0);
            NewUpsightPlugin.FireNewUpsiteEvent("canceled", "IAP", "art_discount", UpsightDict);
            MyTreasureDataPlugin.FireTreasureDataEvent("canceled_IAP", "purchase", "art");
        }
        else
        {
            MyUpsightPlugin.FireUpsightEvent("canceled", "iap", "purchase", StoreHandler.PData.PurchaseID, 0);
            NewUpsightPlugin.FireNewUpsiteEvent("canceled", "IAP", StoreHandler.PData.PurchaseID, UpsightDict);
            MyTreasureDataPlugin.FireTreasureDataEvent("canceled_IAP", "purchase", StoreHandler.PData.PurchaseID);
        }

        // Seconds since the last purchase attempt, e.g. Time.time 300 with a stored 120 reports
        // 180. Resetting the stored value to Time.time afterward makes the next attempt measure
        // from here.
        Dictionary<string, object> upsierDict = new Dictionary<string, object>();
        upsierDict["Time_Spend"] = Time.time - PersistantInfo.TimeSpendBeforePurchase;
        NewUpsightPlugin.FireNewUpsiteEvent("Time_Spend_Before_Purchase", "IAP", upsierDict);
        MyTreasureDataPlugin.FireTreasureDataEvent("Time_Spend_Before_Purchase", "IAP", (Time.time - PersistantInfo.TimeSpendBeforePurchase).ToString());
        PersistantInfo.TimeSpendBeforePurchase = Time.time;
    }
    void HandleQueryInventoryFailedEvent(string msg)
    {
        Debug.LogError("Inventry query failed with message : " + msg);
    }

    /// <summary>
    /// Logs both lists and appends each SKU's details to m_pszSkuList, so a second successful query
    /// adds duplicate entries; Find returns the first. The owned purchases replace the previous
    /// list.
    /// </summary>
    void HandleQueryInventorySucceededEvent(List<Prime31.GooglePurchase> RetreivedPurchases, List<Prime31.GoogleSkuInfo> RegisteredProducts)
    {
        Debug.Log("Purchased Products List :");
        foreach (var purchaseObj in RetreivedPurchases)
        {
            Debug.Log(purchaseObj.productId);
        }

        Debug.Log("Registered Products List :");
        foreach (var skuInfo in RegisteredProducts)
        {
            Debug.Log(skuInfo.productId);
            Debug.Log(skuInfo.price + " :::: " + skuInfo.priceCurrencyCode + " :::: " + skuInfo.priceAmountMicros);
            m_pszSkuList.Add(skuInfo);
        }
        m_pszPurchasedItems = RetreivedPurchases;
    }


    /// <summary>
    /// Applies a completed purchase. If a PurchasePack_&lt;token&gt;.JSON file exists, its listed
    /// content is unlocked in four data files, the mask bit is set and revenue is tracked.
    /// Otherwise only the art products are handled. OnCopyComplete also calls this to restore
    /// purchases.
    /// </summary>
    void HandlepurchaseSucceededEvent(Prime31.GooglePurchase obj)
    {
        // The product is identified by its last dot-separated token, e.g. an id ending in
        // ".art.halfoff" gives "halfoff".
        string[] pszArr = obj.productId.Split('.');
        if (File.Exists(Application.persistentDataPath + "/PurchasePack_" + pszArr[pszArr.Length - 1] + ".JSON"))
        {
            string jData = File.ReadAllText(Application.persistentDataPath + "/PurchasePack_" + pszArr[pszArr.Length - 1] + ".JSON");
            // pData carries the puzzle pack, dress-up, doll and scene ids that this pack unlocks.
            PurchaseData pData = (PurchaseData)new WyrmTale.JSON() { serialized = jData };

            #region PuzzlePack
            // Each unlock region has its own try. An exception in any of them is logged and
            // Application.Quit is called.
            try
            {
                PuzzlePackList pList = new PuzzlePackList();
                // The ids are applied only when the data file loads and the pack lists at least
                // one puzzle pack. The file is then saved once after all unlocks.
                if (pList.LoadFromFile(Application.persistentDataPath + "/PuzzlePacks.JSON") && pData.m_pszPuzzlePacks.Length > 0)
                {
                    foreach (int Id in pData.m_pszPuzzlePacks)
                    {
                        Debug.Log("Unlocking pack : " + Id);
                        pList.UnlockWithID(Id);
                    }
                    pList.SaveToFile(Application.persistentDataPath + "/PuzzlePacks.JSON");
                }
            }
            catch (System.Exception e) { Debug.Log("EXCEPTION IN PUZZLE"); Debug.Log(e.Message); Application.Quit(); }
            #endregion

            #region Dressup Data
            try
            {
                DressUpDataCollection collection = new DressUpDataCollection();
                if (collection.LoadFromFile(Application.persistentDataPath + "/DressUpData.JSON") && pData.m_pszFashionData.Length > 0)
                {
                    foreach (var ItemID in pData.m_pszFashionData)
                    {
                        Debug.Log("Unlocking Dressup Item : " + ItemID); 
                        // Dress-up and scene items are unlocked by zeroing storeCost, dolls by
                        // clearing IsLocked. An id absent from m_pszData makes Find return null,
                        // and the assignment then throws into the catch.
                        DressUpDataCollection.m_pszData.Find(dData => dData.Id == ItemID).storeCost = 0.0f;
                    }
                    collection.SaveToFile(Application.persistentDataPath + "/DressUpData.JSON");
                }
            }
            catch (System.Exception e) { Debug.Log("EXCEPTION IN DRESSUP"); Debug.Log(e.Message); Application.Quit(); }
            #endregion

            #region Doll Data
            try
            {
                DollDataCollection collection = new DollDataCollection();
                if (collection.LoadFromFile(Application.persistentDataPath + "/DollData.JSON") && pData.m_pszCharacterData.Length > 0)
                {
                    foreach (var ItemID in pData.m_pszCharacterData)
                    {
                        Debug.Log("Unlocking Doll Item : " + ItemID);
                        DollDataCollection.m_pszData.Find(dData => dData.Id == ItemID).IsLocked = false;
                    }
                    collection.SaveToFile(Application.persistentDataPath + "/DollData.JSON");
                }
            }
            catch (System.Exception e) { Debug.Log("EXCEPTION IN DOLL"); Debug.Log(e.Message); Application.Quit(); }
            #endregion

            #region Scene Data
            try
            {
                MakeSceneDataCollection collection = new MakeSceneDataCollection();
                if (collection.LoadFromFile(Application.persistentDataPath + "/MakeSceneData.JSON") && pData.m_pszMakeSceneData.Length > 0)
                {
                    foreach (var ItemID in pData.m_pszMakeSceneData)
                    {
                        MakeSceneDataCollection.m_pszData.Find(dData => dData.Id == ItemID).storeCost = 0.0f;
                    }
                    collection.SaveToFile(Application.persistentDataPath + "/MakeSceneData.JSON");
                }
            }
            catch (System.Exception e) { Debug.Log("EXCEPTION IN MAS"); Debug.Log(e.Message); Application.Quit(); }
            #endregion

            #region unlocking packages
            try
            {
                // Each product owns one PurchaseMask bit, combined by OR so earlier bits are kept:
                // puzzle 1, mirror 2, character 4, both storybooks 8, art 16, winterpack 32,
                // character2 64. For example, mask 5 plus a mirror purchase becomes 7.
                string[] skuTokens = obj.productId.Split('.');
                string Product = skuTokens[skuTokens.Length - 1];
                switch (Product)
                {
                    case "puzzle":
                        SecurePlayerPrefs.SetInt("PurchaseMask", SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) | 1, Constant.PLAYERPREFPASSWORD);
                        EventHandler.TriggerEvent(EEventID.EVENT_PURCHASE_SUCCESS, "puzzle");
                        break;
                    case "mirror":
                        SecurePlayerPrefs.SetInt("PurchaseMask", SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) | 2, Constant.PLAYERPREFPASSWORD);
                        EventHandler.TriggerEvent(EEventID.EVENT_PURCHASE_SUCCESS, "fashion");
                        break;
                    case "character":
                        SecurePlayerPrefs.SetInt("PurchaseMask", SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) | 4, Constant.PLAYERPREFPASSWORD);
                        EventHandler.TriggerEvent(EEventID.EVENT_PURCHASE_SUCCESS, "character");
                        break;
                    case "character2":
                        SecurePlayerPrefs.SetInt("PurchaseMask", SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) | 64, Constant.PLAYERPREFPASSWORD);
                        EventHandler.TriggerEvent(EEventID.EVENT_PURCHASE_SUCCESS, "character2");
                        break; 
                    // Both storybook products set the same bit 8, raise the "storybook" event and
                    // also unlock the art pack.
                    case "storybook2":
                        SecurePlayerPrefs.SetInt("PurchaseMask", SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) | 8, Constant.PLAYERPREFPASSWORD);
                        EventHandler.TriggerEvent(EEventID.EVENT_PURCHASE_SUCCESS, "storybook");
                        UnLockArtPack();
                        break;
                    case "storybook":
                        SecurePlayerPrefs.SetInt("PurchaseMask", SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) | 8, Constant.PLAYERPREFPASSWORD);
                        EventHandler.TriggerEvent(EEventID.EVENT_PURCHASE_SUCCESS, "storybook");
                        UnLockArtPack();
                        break;
                    case "winterpack":
                        SecurePlayerPrefs.SetInt("PurchaseMask", SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) | 32, Constant.PLAYERPREFPASSWORD);
                        EventHandler.TriggerEvent(EEventID.EVENT_PURCHASE_SUCCESS, "winter");
                        break;
                }
            }catch(System.Exception e){ Debug.Log(e); Application.Quit(); }

            #endregion

            // Completed-purchase analytics use the last id token as the product label.
            MyUpsightPlugin.FireUpsightEvent("completed", "iap", "purchase", pszArr[pszArr.Length - 1], 0);
            NewUpsightPlugin.FireNewUpsiteEvent("completed", "IAP", pszArr[pszArr.Length - 1], UpsightDict);
            MyTreasureDataPlugin.FireTreasureDataEvent("completed_IAP", "purchase", pszArr[pszArr.Length - 1]);

            Dictionary<string, object> upsierDict = new Dictionary<string, object>();
            upsierDict["Time_Spend"] = Time.time - PersistantInfo.TimeSpendBeforePurchase;
            NewUpsightPlugin.FireNewUpsiteEvent("Time_Spend_Before_Purchase", "IAP", upsierDict);
            MyTreasureDataPlugin.FireTreasureDataEvent("Time_Spend_Before_Purchase", "IAP", (Time.time - PersistantInfo.TimeSpendBeforePurchase).ToString());
            PersistantInfo.TimeSpendBeforePurchase = Time.time;

            // Requires the product's details in m_pszSkuList, which is filled only by a successful
            // inventory query.
            Prime31.GoogleSkuInfo skuInfo = m_pszSkuList.Find(pInfo => pInfo.productId == obj.productId);
            // Products not listed here, such as storybook2, send no revenue tracking call.
            switch (skuInfo.productId)
            {
                case "com.calvirel.eah.storybook":
                    KontagentBinding.revenueTracking(999, null);
                    break;

                case "com.calvirel.eah.puzzle":
                    KontagentBinding.revenueTracking(499, null);
                    break;

                case "com.calvirel.eah.character":
                    KontagentBinding.revenueTracking(499, null);
                    break;

                case "com.calvirel.eah.character2":
                    KontagentBinding.revenueTracking(499, null);
                    break; 

                case "com.calvirel.eah.mirror":
                    KontagentBinding.revenueTracking(499, null);
                    break;

                case "com.calvirel.eah.winterpack":
                    KontagentBinding.revenueTracking(199, null);
                    break;
            }
        }
        else
        {
            // Without a pack file, only "art" and "halfoff" are handled. Both track revenue and
            // unlock the art pack, and "halfoff" is reported as "art_discount". Any other product
            // only gets the time-spent report.
            switch (pszArr[pszArr.Length - 1])
            {
                case "art":
                    MyUpsightPlugin.FireUpsightEvent("completed", "iap", "purchase", "art", 0);
                    NewUpsightPlugin.FireNewUpsiteEvent("completed", "IAP", "art", UpsightDict);
                    MyTreasureDataPlugin.FireTreasureDataEvent("completed_IAP", "purchase", "art");
                    KontagentBinding.revenueTracking(399, null);
                    UnLockArtPack();
                    break;
                case "halfoff":
                    MyUpsightPlugin.FireUpsightEvent("completed", "iap", "purchase", "art_discount", 0);
                    NewUpsightPlugin.FireNewUpsiteEvent("completed", "IAP", "art_discount", UpsightDict);
                    KontagentBinding.revenueTracking(399, null);
                    UnLockArtPack();
                    break;
            }

            Dictionary<string, object> upsierDict = new Dictionary<string, object>();
            upsierDict["Time_Spend"] = Time.time - PersistantInfo.TimeSpendBeforePurchase;
            NewUpsightPlugin.FireNewUpsiteEvent("Time_Spend_Before_Purchase", "IAP", upsierDict);
            MyTreasureDataPlugin.FireTreasureDataEvent("Time_Spend_Before_Purchase", "IAP", (Time.time - PersistantInfo.TimeSpendBeforePurchase).ToString());
            PersistantInfo.TimeSpendBeforePurchase = Time.time;
        }
    }
    /// <summary>
    /// Store support is confirmed, so purchases become allowed and the inventory query runs for
    /// every SKU. Its result fills the price list and the owned purchases.
    /// </summary>
    void HandlebillingSupportedEvent()
    {
        Debug.Log("Billing is supported");
        m_bBillingAllowed = true;
        Prime31.GoogleIAB.queryInventory(m_pszSkus.ToArray());
    }
    /// <summary>
    /// Removes the billing-supported and purchase-succeeded handlers and the file-copy listener.
    /// </summary>
    public void UnHookWFromBillingSystem()
    {
        Prime31.GoogleIABManager.billingSupportedEvent -= HandlebillingSupportedEvent;
        Prime31.GoogleIABManager.purchaseSucceededEvent -= HandlepurchaseSucceededEvent;
        EventHandler.RemoveListener(EEventID.EVENT_FILE_COPY_COMPLETED, OnCopyComplete);
    }
    /// <summary>
    /// Buys by exact product id. purchaseDict must contain "Pack" and "Scene" keys, because the log
    /// line reads them through the indexer, which throws when a key is missing. The return value is
    /// the same whether or not a purchase was started; the outcome arrives through the store
    /// events.
    /// </summary>
    public string Purchase(string id, Dictionary<string, object> purchaseDict)
    {
        Debug.Log("Searching for purchaes Item with ID : " + id + "Purchase : " + purchaseDict["Pack"].ToString() + " ,Scene : " + purchaseDict["Scene"]);
        UpsightDict = purchaseDict;
        if (m_bBillingAllowed)
        {
            // Exact match only; Find returns null when the id is absent, which the IsNullOrEmpty
            // check catches.
            string pszProductID = m_pszSkus.Find(pData => pData == id);
            if (!string.IsNullOrEmpty(pszProductID))
            {
                Prime31.GoogleIAB.purchaseProduct(pszProductID);
            }
            else
            {
                Debug.LogError("Cannot find the sku with the given product ID !");
            }
        }
        else
        {
            Debug.LogError("Cannot attempt purchase without successfully initializing the store system.");
        }
        return Constant.IAP_REQUEST_SUCESS;
    }
    /// <summary>
    /// Buys by PurchaseData and returns the same constant in every case, like the string overload.
    /// </summary>
    public string Purchase(PurchaseData pItem, Dictionary<string, object> purchaseDict)
    {
        UpsightDict = purchaseDict;
        if (m_bBillingAllowed)
        {
            Debug.Log("Searching for product with id : " + pItem.PurchaseID);
            // Substring match that takes the first SKU in list order. For example, "storybook" is
            // contained in both storybook ids and resolves to the first one added.
            string pszProductID = m_pszSkus.Find(pData => pData.Contains(pItem.PurchaseID));
            if (!string.IsNullOrEmpty(pszProductID))
            {
                Prime31.GoogleIAB.purchaseProduct(pszProductID);
            }
            else
            {
                Debug.LogError("Cannot find the sku with the given product ID !");
            }
        }
        else
        {
            Debug.LogError("Cannot attempt purchase without successfully initializing the store system.");
        }
        return Constant.IAP_REQUEST_SUCESS;
    }
    /// <summary>
    /// Bit 16 is set only when PurchaseMask already exists. The art success event is raised in
    /// every case.
    /// </summary>
    public void UnLockArtPack()
    {
        Debug.Log("Art Pack purchase");
        if (SecurePlayerPrefs.HasKey("PurchaseMask"))
        {
            SecurePlayerPrefs.SetInt("PurchaseMask", SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) | 16, Constant.PLAYERPREFPASSWORD);
        }
        EventHandler.TriggerEvent(EEventID.EVENT_PURCHASE_ART_SUCCESS, null);
    }
    public string GetFormattedPriceFor(PurchaseData data, string defaultPrice)
    {
        return GetFormattedPriceFor(data.PurchaseID, defaultPrice);
    }
    /// <summary>
    /// Returns the store's price for a short id, or defaultPrice when billing is not allowed, no
    /// SKU details are cached, or the id is not found.
    /// </summary>
    public string GetFormattedPriceFor(string id, string defaultPrice)
    {
        if (m_pszSkuList.Count > 0 && m_bBillingAllowed)
        {
            // Short ids are expanded with the same prefix shared by every SKU in m_pszSkus.
            string productString = "com.calvirel.eah." + id;
            Prime31.GoogleSkuInfo sku = m_pszSkuList.Find(pData => pData.productId == productString);
            if (sku != null)
            {
                // For INR and RUB, the price is rebuilt from micros by integer division, which
                // drops any fraction. For example, 99000000 micros in INR gives "Rs 99" and
                // 49990000 gives "Rs 49". Other currencies use the store's own price string.
                if (sku.priceCurrencyCode == "INR" || sku.priceCurrencyCode == "RUB")
                {
                    if (sku.priceCurrencyCode == "INR")
                        return "Rs " + (sku.priceAmountMicros / 1000000L).ToString();
                    else if (sku.priceCurrencyCode == "RUB")
                        return "Rub " + (sku.priceAmountMicros / 1000000L).ToString();
                }
                else
                    return sku.price;
            }
        }
        return defaultPrice;

    }
    /// <summary>
    /// Restores owned purchases after file copying completes. Each purchase is matched by its last
    /// id token against its PurchaseMask bit, and the success handler is replayed when the bit is
    /// missing. Replaying also resends the analytics and revenue tracking calls.
    /// </summary>
    public void OnCopyComplete(object data)
    {
        foreach (var purchaseProduct in m_pszPurchasedItems)
        {
            string[] pszArr = purchaseProduct.productId.Split('.');
            string Product = pszArr[pszArr.Length - 1];

            // With no PurchaseMask stored yet, every owned purchase is replayed.
            if (SecurePlayerPrefs.HasKey("PurchaseMask"))
            {
                int PurchaseMask = SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD);
                switch (Product)
                {
                    case "puzzle":
                        if ((PurchaseMask & 1) != 1)
                        {
                            Debug.Log("User bought puzzle pack, but not updated in app");
                            HandlepurchaseSucceededEvent(purchaseProduct);
                        }
                        break;
                    case "mirror":
                        if ((PurchaseMask & 2) != 2)
                        {
                            Debug.Log("User bought fashion pack, but not updated in app");
                            HandlepurchaseSucceededEvent(purchaseProduct);
                        }
                        break;
                    case "character":
                        if ((PurchaseMask & 4) != 4)
                        {
                            Debug.Log("User bought character pack, but not updated in app");
                            HandlepurchaseSucceededEvent(purchaseProduct);
                        }
                        break;
                    case "character2":
                        if ((PurchaseMask & 64) != 64)
                        {
                            Debug.Log("User bought character pack 2, but not updated in app");
                            HandlepurchaseSucceededEvent(purchaseProduct);
                        }
                        break; 
                    case "storybook":
                        if ((PurchaseMask & 8) != 8)
                        {
                            Debug.Log("User bought storybook pack, but not updated in app");
                            HandlepurchaseSucceededEvent(purchaseProduct);
                        }
                        break;
                    // storybook2 checks the same bit 8 as storybook.
                    case "storybook2":
                        if ((PurchaseMask & 8) != 8)
                        {
                            Debug.Log("User bought storybook_2 pack, but not updated in app");
                            HandlepurchaseSucceededEvent(purchaseProduct);
                        }
                        break;
                    // The art products have no pack file path here, so only UnLockArtPack runs. It
                    // sets bit 16 because the key is known to exist in this branch.
                    case "art":
                    case "halfoff":
                        if ((PurchaseMask & 16) != 16)
                        {
                            Debug.Log("User bought Art pack, but not updated in app");
                            UnLockArtPack();
                        }
                        break;
                    case "winterpack":
                        if ((PurchaseMask & 32) != 32)
                        {
                            Debug.Log("User bought winter pack, but not updated in app");
                            HandlepurchaseSucceededEvent(purchaseProduct);
                        }
                        break;

                }
            }
            else
            {
                Debug.Log("Restoring Purchase...." + purchaseProduct.productId);
                HandlepurchaseSucceededEvent(purchaseProduct);
            }
        }
    }
    public void OnResume()
    {
    }
}
