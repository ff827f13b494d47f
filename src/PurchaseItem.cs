/*
 * Handles a pack's buy click. With connectivity it plays a tap and raises EVENT_TRY_PURCHASE with
 * the pack under "Pack" and "Purchase" under "Scene", which are the keys
 * StoreHandler.OnItemPurchase reads; without it, it shows a localized popup.
 */
using UnityEngine;
using System.Collections;

public class PurchaseItem : MonoBehaviour
{
		PurchaseData m_ptrData;
		static bool m_bIsPurchaseActive = false;
		
		// Use this for initialization
		void Start ()
		{

		}
		
		void OnDestroy()
		{

		}
	    /// <summary>
	    /// Write-only, so it must be set before a click, or the event carries a null pack.
	    /// </summary>
	    public PurchaseData PurchaseData
		{
			set
			{
				m_ptrData = value;
			}
		}

		public void OnClickPurchaseItem()
		{
			if( Helper.CheckConnectivity() )
			{
				SoundManager.Instance.PlayClip("Sound/Tap", 1.0f, false);
				Hashtable hashtable = new Hashtable();
				hashtable["Pack"] = m_ptrData;
				hashtable["Scene"] = "Purchase";
				EventHandler.TriggerEvent(EEventID.EVENT_TRY_PURCHASE, hashtable);
			}
			else
			{
				// Needs a scene object named Canvas; the popup is parented without keeping its
				// world position, then centred.
				Transform ptrCanvas = GameObject.Find("Canvas").transform;
				GameObject ptrPopup = GameObject.Instantiate( Resources.Load("Prefabs/GeneralPopUp") ) as GameObject;
				ptrPopup.transform.SetParent(ptrCanvas, false);
				ptrPopup.transform.localPosition = Vector3.zero;
				ptrPopup.GetComponent<GeneralPopup>().ShowOkay( LocalizationManager.Instance.GetText("need_internet"), null );
			}
		}
}
