/*
 * Checks the unlock-point store behind the loadout menu. It covers player data and prices from the
 * data server, the confirmation notices, and the server's refusal messages. It also covers buying
 * extra points through the in-app store when points run short, where StoreKitBinding.paid decides
 * whether the store reports a payment.
 */
using UnityEngine;
using Xunit;

public class PurchaseTests : GameTest
{
	[Fact]
	public void PlayerDataComesFromTheDataServer()
	{
		Boot("MainMenu");
		string shown = Show();
		Assert.Contains("unlockPoints: UNLOCK POINTS: 1000", shown);
		Assert.Contains("MAC10Entry: MAC10 (selected)", shown);
		Assert.Contains("AK47Entry: AK47 (locked)", shown);
		// An owned item has no shop price and reads as -1.
		Assert.Equal(700, GameDataManager.instance.GetShopPrice("KevlarVest"));
		Assert.Equal(-1, GameDataManager.instance.GetShopPrice("MAC10"));
	}

	[Fact]
	public void BuyingALockedItemWithUnlockPoints()
	{
		Boot("MainMenu");
		Do("tap KevlarVestEntry", "tap buyButton");
		Assert.Contains("noticeText: ARE YOU SURE YOU WANT TO PURCHASE THIS FOR 700 UNLOCK POINTS?", Show());
		Do("tap noButton");
		Assert.DoesNotContain("noticeText", Show());

		Do("tap KevlarVestEntry", "tap buyButton", "tap yesButton");
		Assert.Contains("statusText: PURCHASING...", Show());
		Do("wait 1");
		string shown = Show();
		// Spending 700 of 1000 leaves 300, and the new vest is selected at once.
		Assert.Contains("unlockPoints: UNLOCK POINTS: 300", shown);
		Assert.Contains("KevlarVestEntry: KEVLAR VEST (selected)", shown);
		Assert.Contains("vestDescription: The KEVLAR VEST.", shown);
		Assert.True(GameDataManager.instance.IsItemOwned("KevlarVest"));
	}

	[Fact]
	public void TheServersRefusalsShowTheirNotices()
	{
		Boot("MainMenu");
		LoadoutMenu menu = Find<LoadoutMenu>("loadoutMenu");
		// StartPurchase is a coroutine started on the menu directly, which skips the confirmation
		// step.
		menu.StartCoroutine(menu.StartPurchase("MAC10"));
		Do("wait 0.5");
		Assert.Contains("noticeText: YOU ALREADY OWN THIS ITEM", Show());
		menu.StartCoroutine(menu.StartPurchase("HeavyArmor"));
		Do("wait 0.5");
		Assert.Contains("noticeText: YOU CANNOT AFFORD THIS ITEM", Show());
		menu.StartCoroutine(menu.StartPurchase("GoldenGun"));
		Do("wait 0.5");
		Assert.Contains("noticeText: UNKNOWN ERROR PURCHASING ITEM...", Show());
	}

	[Fact]
	public void ShortOfPointsTheStoreAnswersUnpaid()
	{
		Boot("MainMenu");
		// Heavy armor costs 1400, more than the 1000 held, so the menu offers 500 more points.
		Do("tap HeavyArmorEntry", "tap buyButton");
		Assert.Contains("noticeText: YOU DO NOT HAVE ENOUGH UNLOCK POINTS, WOULD YOU LIKE TO PURCHASE 500 UNLOCK POINTS?", Show());
		Do("tap yesButton");
		Assert.Contains("noticeText: ARE YOU SURE YOU WANT TO PURCHASE POINTS 500 FOR $0.99?", Show());
		Do("tap yesButton");
		Assert.Contains("noticeText: THERE WAS AN ERROR PURCHASING THIS PRODUCT, PLEASE TRY AGAIN LATER.", Show());
		Assert.False(GameDataManager.instance.IsItemOwned("HeavyArmor"));
	}

	[Fact]
	public void APaidPurchaseIsValidatedThenTheItemIsBought()
	{
		Boot("MainMenu");
		StoreKitBinding.paid = true;
		// With the payment reported, 1000 + 500 = 1500 points is enough, and paying 1400 leaves
		// 100.
		Do("tap HeavyArmorEntry", "tap buyButton", "tap yesButton", "tap yesButton", "wait 1");
		Assert.Contains("noticeText: ARE YOU SURE YOU WANT TO PURCHASE THIS FOR 1400 UNLOCK POINTS?", Show());
		Do("tap yesButton", "wait 1");
		Assert.Contains("unlockPoints: UNLOCK POINTS: 100", Show());
		Assert.True(GameDataManager.instance.IsItemOwned("HeavyArmor"));

		// A receipt that fails validation shows an error and adds no points.
		Find<LoadoutMenu>("loadoutMenu").PurchaseIAPSuccessHandler("points_500", "forged", 1);
		Do("wait 1");
		Assert.Contains("noticeText: THERE WAS AN ERROR VALIDATING YOUR PURCHASE", Show());
		Assert.Equal(100, GameDataManager.localPlayerData.unlockPoints);
	}

	[Fact]
	public void PlayerPrefsAreKeptBetweenRunsOfTheHost()
	{
		// PlayerPrefs is pointed at a temporary file so that both boots read and write the same
		// store; the file is deleted and the setting cleared afterwards.
		PlayerPrefs.file = System.IO.Path.GetTempFileName();
		Boot("MainMenu");
		string id = GameDataManager.localPlayerData.id;
		Boot("MainMenu");
		System.IO.File.Delete(PlayerPrefs.file);
		PlayerPrefs.file = null;
		Assert.Equal(id, GameDataManager.localPlayerData.id);
	}
}
