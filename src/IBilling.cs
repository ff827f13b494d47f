/*
 * Billing operations: setup, hooking to and unhooking from the billing system, resume handling,
 * formatted prices with a default, and purchases by id or PurchaseData.
 */
using System.Collections.Generic;

public interface IBilling
{
	void Initialize();
	void HookWithBillingSystem();
	void UnHookWFromBillingSystem();
	void OnResume();
	string GetFormattedPriceFor(PurchaseData data, string defaultPrice);
	string GetFormattedPriceFor(string id, string defaultPrice);
	string Purchase(string id, Dictionary<string, object> purchaseDict);
	string Purchase(PurchaseData data, Dictionary<string, object> purchaseDict);
}
