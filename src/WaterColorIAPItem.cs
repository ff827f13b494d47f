/*
 * Keeps one lock overlay image in step with purchases: its lock type decides whether the image is
 * hidden, and the drawing selection reads that type to send LOCK_IAP taps to the store prompt.
 */
using UnityEngine;


using UnityEngine.UI;

public class WaterColorIAPItem : MonoBehaviour {

	public enum ELockType
	{
		LOCK_IAP,
		LOCK_CHARMS,
		LOCK_FREE
	}
	public ELockType eType;
	// Use this for initialization
	void Start () {
		EventHandler.AddListener (EEventID.EVENT_PURCHASE_ART_SUCCESS, OnArtPurchase);
		Refresh ();
	}

	void OnDestroy()
	{
		EventHandler.RemoveListener (EEventID.EVENT_PURCHASE_ART_SUCCESS, OnArtPurchase);
	}

	void Refresh()
	{
		// Bit 16 forces the free state, whatever type the inspector set.
		if (((SecurePlayerPrefs.GetInt ("PurchaseMask", Constant.PLAYERPREFPASSWORD) & 16) == 16))
		{
			eType = ELockType.LOCK_FREE;
			GetComponent<Image> ().enabled = false;
			return;
		}
		switch (eType) {
		case ELockType.LOCK_IAP:
			break;
		case ELockType.LOCK_CHARMS:
			break;
		case ELockType.LOCK_FREE:
			GetComponent<Image> ().enabled = false;
			break;
		}
	}

	public void OnArtPurchase(object data)
	{
		eType = ELockType.LOCK_FREE;
		Refresh ();
	}
}
