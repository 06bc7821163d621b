/*
 * Drives the ship shop from the menu, buying with energy or through billing and scrolling the ship
 * list. Each ship's Lock and Selected children show what is owned and in use.
 */
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	static bool Interactable(string name) { return Obj(name).GetComponent<UnityEngine.UI.Button>().interactable; }

	[Fact]
	public void ShopBuysWithEnergyOnlyWhenItIsEnoughAndDrivesTheShip()
	{
		PlayerPrefs.SetInt("sEnergyCnt", 150);
		ToMenu(EVersionType.EVT_None);
		Do("press ShopBtn");
		Do("wait 0.3");
		// The ship in use is selected and cannot be driven again.
		Assert.True(Shown("Ship0", "Selected"));
		Assert.False(Interactable("DriveBtn"));
		Do("press Ship2");
		// Ship 2 costs 200 energy, more than the 150 held, so its energy button is disabled and
		// EVT_None offers no money button.
		Assert.Equal("200", TextOf("EnergyPrice"));
		Assert.Null(Obj("MoneyBuyBtn"));
		Assert.False(Interactable("EnergyBuyBtn"));
		Do("press EnergyBuyBtn");
		Assert.True(Shown("Ship2", "Lock"));

		Do("press Ship1");
		Do("press EnergyBuyBtn");
		Assert.False(Shown("Ship1", "Lock"));
		// Ship 1 costs 100 energy: 150 - 100 leaves 50.
		Assert.Equal("50", TextOf("EnergyCnt"));
		Do("press DriveBtn");
		// Driving a ship saves its ID and moves the selection to it.
		Assert.Equal(1, PlayerPrefs.GetInt("sCurUseShipID"));
		Assert.True(Shown("Ship1", "Selected"));
		Assert.False(Shown("Ship0", "Selected"));
		Do("press ReturnBtn");
		Do("wait 0.3");
		Assert.NotNull(Obj("LaunchBtn"));
	}

	[Fact]
	public void ShopBuysWithMoneyOnlyWhenBillingAnswersPaid()
	{
		ToMenu(EVersionType.EVT_YinYou);
		Do("press ShopBtn");
		Do("wait 0.3");
		Do("press Ship3");
		Do("press MoneyBuyBtn");
		// The shop's IAP mask stays up until billing answers within 0.1 s; unpaid, the ship stays
		// locked.
		Assert.NotNull(Obj("ShopIAPMask"));
		Do("wait 0.1");
		Assert.Null(Obj("ShopIAPMask"));
		Assert.True(Shown("Ship3", "Lock"));
		CmBillingAndroid.answerPaid = true;
		Do("press MoneyBuyBtn");
		Do("wait 0.1");
		Assert.False(Shown("Ship3", "Lock"));
		Assert.NotNull(Obj("DriveBtn"));
	}

	[Fact]
	public void ScrollReportsItsEndsToTheArrowsAndFreezesUnderTheIAPMask()
	{
		ToMenu(EVersionType.EVT_MI);
		Do("press ShopBtn");
		Do("wait 0.3");
		Assert.Null(Obj("ScrollUpArrow"));
		Do("drag 100 300 900");
		// A 600-pixel drag stops at 4, the list's upper end, so the up arrow shows and the down
		// arrow hides.
		Assert.Equal(4f, Obj("ShipList").transform.localPosition.y);
		Assert.NotNull(Obj("ScrollUpArrow"));
		Assert.Null(Obj("ScrollDownArrow"));
		Do("drag 100 800 300");
		// Dragging back 500 pixels stops at 0, the lower end.
		Assert.Equal(0f, Obj("ShipList").transform.localPosition.y);
		Assert.Null(Obj("ScrollUpArrow"));
		Assert.NotNull(Obj("ScrollDownArrow"));

		Do("press Ship1");
		Do("press MoneyBuyBtn");
		Do("drag 100 300 500");
		// While the IAP mask is up the list does not move.
		Assert.Equal(0f, Obj("ShipList").transform.localPosition.y);
		IAPManager.mInstance.OnIAPFailed("001");
		Do("drag 100 300 500");
		// After the failure clears the mask, a 200-pixel drag moves the list by 2.
		Assert.Equal(2f, Obj("ShipList").transform.localPosition.y, 3);
	}
}
