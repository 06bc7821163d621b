/*
 * Calls IAPManager's billing and store callbacks directly with result strings. It checks which
 * ships are granted, which prices change and which events fire. Listen records every fired event
 * as name:param, in order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BillingTests : GameTest
{
	readonly List<string> events = new List<string>();

	void Listen(params string[] names)
	{
		// An event fired with an empty parameter is recorded as the name and a bare colon.
		foreach (var name in names) EventMgr.AddEventHandler(name, p => events.Add(name + ":" + p));
	}

	[Fact]
	public void CarrierBillingGrantsOnlyWhatWasPaidFor()
	{
		ToMenu(EVersionType.EVT_YinYou);
		// Handlers are added once the menu is up, since a fire with no awake EventMgr reaches no
		// handler.
		Listen("BuyContinueDone", "BuyFillEnergyDone", "OnBuyRemoveAdSucc", "HideIAPMask");
		var iap = IAPManager.mInstance;
		// The part after the bar is the outcome: 0 leaves ship 3 locked, 1 grants it.
		iap.OnCMBillingResult("003|0");
		Assert.False(GlobalData.IsShipOwned(3));
		iap.OnCMBillingResult("003|1");
		Assert.True(GlobalData.IsShipOwned(3));
		iap.OnCMBillingResult("007|0");
		iap.OnCMBillingResult("012|0");
		iap.OnCMBillingResult("012|1");
		iap.OnCMBillingResult("011|1");
		iap.OnCMBillingResult("com.quasadex.DpInTheUni.RemoveAD|1");
		iap.OnCMBillingResult("garbled");
		// Eight results give eight HideIAPMask entries, each fired before anything else that
		// result raises. 012 reports failed then success, 011|1 fires BuyContinueDone and the
		// RemoveAD id fires OnBuyRemoveAdSucc. The failed 003 and 007 and the garbled string add
		// nothing beyond the mask.
		Assert.Equal(new[] { "HideIAPMask:", "HideIAPMask:", "HideIAPMask:", "HideIAPMask:", "BuyFillEnergyDone:failed",
			"HideIAPMask:", "BuyFillEnergyDone:success", "HideIAPMask:", "BuyContinueDone:",
			"HideIAPMask:", "OnBuyRemoveAdSucc:", "HideIAPMask:" }, events);
		Assert.Equal(1, PlayerPrefs.GetInt("IsResultAdRemoved"));
		Assert.Contains("OnCMBillingResult received an invalid param:garbled", log.ToString());
	}

	[Fact]
	public void StoreCallbacksGrantAndReprice()
	{
		ToMenu(EVersionType.EVT_MI);
		Listen("BuyContinueDone", "ShipPriceChanged", "HideIAPMask");
		var iap = IAPManager.mInstance;
		// Each store success or failure also fires HideIAPMask first; 009 adds BuyContinueDone and
		// the failed 005 adds nothing.
		iap.OnIAPSucceeded("004");
		Assert.True(GlobalData.IsShipOwned(4));
		iap.OnIAPSucceeded("009");
		iap.OnIAPFailed("005");
		Assert.False(GlobalData.IsShipOwned(5));
		// A ship's price fires ShipPriceChanged with its ID, while 009's price sets the continue
		// price with no event. A param with no bar is only logged, so the continue price stays 4.
		iap.UpdateProductPrice("005|2.5");
		iap.UpdateProductPrice("009|4");
		iap.UpdateProductPrice("009");
		Assert.Equal(2.5f, GlobalData.GetShipProtoData(5).mMoneyPrice);
		Assert.Equal(4f, iap.GetBuyContinuePrice(2));
		Assert.Equal(new[] { "HideIAPMask:", "HideIAPMask:", "BuyContinueDone:", "HideIAPMask:", "ShipPriceChanged:5" }, events);
		Assert.Contains("UpdateProductPrice received an invalid param:009", log.ToString());
	}
}
