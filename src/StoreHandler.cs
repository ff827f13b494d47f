/*
 * Owns the billing backend and runs each purchase request through a parent gate. Requests arrive
 * as events carrying a Hashtable: OnItemPurchase takes a PurchaseData and OnItemPurchaseWithID
 * takes a raw id string. Both store their target and an analytics dictionary, then show the gate
 * with PGSuccess and PGFailure as callbacks. PGSuccess chooses the purchase path from
 * m_bBuyWithID, so whichever request came last before the gate closes is the one bought.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class StoreHandler : MonoBehaviour 
{
		IBilling currentBillingSystem;
		/// <summary>
		/// Stays true until Start finishes, so OnApplicationFocus cannot resume billing before it
		/// is initialised.
		/// </summary>
		bool m_bAppStarting = true;
		/// <summary>
		/// Static, so the last requested pack is shared by every instance and can be read through
		/// PData.
		/// </summary>
		static PurchaseData pData = null;
		public static PurchaseData PData{ get{ return pData;} }
		Dictionary< string, object > UpsightDict;
		bool m_bBuyWithID;
		string m_sPurchaseID;

		// Use this for initialization
		void Start ()
		{

				PersistantInfo.TimeSpendBeforePurchase = Time.time;
				currentBillingSystem = new AndroidBilling ();
				m_bBuyWithID = false;
				// Seeds the key in plain PlayerPrefs only when it is absent, leaving an existing
				// value untouched.
				if (!PlayerPrefs.HasKey ("PurchaseMask")) 
				{
						PlayerPrefs.SetInt ("PurchaseMask", 0);	
				}

				// Initialize runs before HookWithBillingSystem, and both run before the listeners
				// are added, so no request reaches an unready backend.
				currentBillingSystem.Initialize ();
				currentBillingSystem.HookWithBillingSystem ();
				EventHandler.AddListener (EEventID.EVENT_TRY_PURCHASE, OnItemPurchase);
				EventHandler.AddListener (EEventID.EVENT_TRY_PURCHASE_WITH_ID, OnItemPurchaseWithID);
				m_bAppStarting = false;
	
		}
        
		
		void OnDestroy ()
		{
				currentBillingSystem.UnHookWFromBillingSystem ();
				EventHandler.RemoveListener (EEventID.EVENT_TRY_PURCHASE, OnItemPurchase);
				EventHandler.RemoveListener (EEventID.EVENT_TRY_PURCHASE_WITH_ID, OnItemPurchaseWithID);
		}
		
		public string GetFormattedPriceFor (PurchaseData data, string defaultPrice)
		{
				return currentBillingSystem.GetFormattedPriceFor (data, defaultPrice);
		}

		 public string GetFormattedPriceFor (string id, string defaultPrice)
		{
				return currentBillingSystem.GetFormattedPriceFor (id, defaultPrice);
		}

		public void OnItemPurchaseWithID( object data )
		{
			Hashtable table = new Hashtable ();
			table = (Hashtable)data;
			m_sPurchaseID = (string)table ["Pack"];
			// Tells PGSuccess to buy by the raw id string; OnItemPurchase clears it for its own pack.
			m_bBuyWithID = true;
			ParentGateInfo gateInfo;
			gateInfo = new ParentGateInfo ();
			gateInfo.SuccessDelegate = PGSuccess;
			gateInfo.FailureDelegate = PGFailure;

			pData = new PurchaseData ();
			// Keeps the text after the last dot as PurchaseID; for example, "a.b.puzzle" gives
			// "puzzle", and an id without dots is kept whole.
			string[] sSplitIDS = m_sPurchaseID.Split ('.');
			pData.PurchaseID = sSplitIDS[ sSplitIDS.Length - 1 ];
			

			UpsightDict = new Dictionary< string, object > ();
			UpsightDict["Pack"] = (string)table ["Pack"];
			UpsightDict["Scene"] = (string)table ["Scene"];


			EventHandler.TriggerEvent( EEventID.EVENT_SHOW_PARENT_GATE, gateInfo );
		}

		public void OnItemPurchase (object data)
		{
				Hashtable table = new Hashtable ();
				table = (Hashtable)data;
				pData = (PurchaseData)table ["Pack"];
				m_bBuyWithID = false;

				ParentGateInfo gateInfo;
				gateInfo = new ParentGateInfo ();
				gateInfo.SuccessDelegate = PGSuccess;
				gateInfo.FailureDelegate = PGFailure;

				UpsightDict = new Dictionary< string, object > ();
				UpsightDict["Pack"] = pData;
				UpsightDict["Scene"] = (string)table ["Scene"];

				EventHandler.TriggerEvent( EEventID.EVENT_SHOW_PARENT_GATE, gateInfo );
		}

		/// <summary>
		/// In the id path the flag is reset first, so a later gate success falls back to pData.
		/// </summary>
		public void PGSuccess()
		{
			string ptrErrorString;
			if( !m_bBuyWithID )
				ptrErrorString = currentBillingSystem.Purchase ( pData, UpsightDict );
			else
			{
				m_bBuyWithID = false;
				ptrErrorString = currentBillingSystem.Purchase ( m_sPurchaseID, UpsightDict );
			}
			if( ptrErrorString == Constant.IAP_USER_UNAVAILABLE )
			{
			}
		}

        /// <summary>
        /// PGSuccess still checks m_bBuyWithID, so while an id request is pending this buys
        /// m_sPurchaseID rather than data.
        /// </summary>
        public void PurchaseWithoutParentGate(PurchaseData data)
        {
            pData = data;
            PGSuccess();
        }

		/// <summary>
		/// A refused gate leaves pData, m_sPurchaseID and m_bBuyWithID as they were, and the next
		/// request overwrites them.
		/// </summary>
		public void PGFailure()
		{
			return;
		}


		/// <summary>
		/// Calls OnResume each time focus returns after Start, guarded against a null backend.
		/// </summary>
		void OnApplicationFocus (bool focus)
		{
				if (focus && !m_bAppStarting && currentBillingSystem != null) {
						currentBillingSystem.OnResume ();
				}
		}
}
