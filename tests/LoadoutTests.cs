/*
 * Exercises the loadout menu, both on the main menu and in a match. It checks which entries can be
 * chosen, what their detail panels show, how the chosen loadout is read back through
 * GetCharacterParams, and how ValidateParams judges it. It also checks that locked entries lead to
 * the purchase menu. Ownership is set up by adding names to the local player's owned items and
 * reloading the main menu, after which the menu is found again by name. The armory button test
 * builds its buttons by hand instead of loading them.
 */
using UnityEngine;
using Xunit;

public class LoadoutTests : GameTest
{
	/// <summary>
	/// The items are added before the reload, and the half-second wait lets the rebuilt menu
	/// appear. The returned menu is the one from this reload, not the one from any earlier boot.
	/// </summary>
	static LoadoutMenu BootOwning(params string[] items)
	{
		GameDataManager.localPlayerData.ownedItems.AddRange(items);
		Engine.Load("MainMenu");
		Do("wait 0.5");
		return Find<LoadoutMenu>("loadoutMenu");
	}

	[Fact]
	public void SelectingOwnedEntriesShowsTheirDetailsAndConfirmStoresTheLoadout()
	{
		Boot("MainMenu");
		LoadoutMenu menu = BootOwning("CombatHelmet", "KevlarVest", "Flashbang", "AK47", "Silencer");
		// Guns and add-ons are tapped by path because the same entry name appears in more than one
		// list; Silencer, for example, is in both the primary and secondary add-on lists.
		Do("tap CombatHelmetEntry", "tap KevlarVestEntry", "tap FlashbangEntry", "tap primaryGuns/AK47Entry", "tap primaryAddons/SilencerEntry", "wait 3");
		string shown = Show();
		Assert.Contains("helmetDescription: The COMBAT HELMET.", shown);
		Assert.Contains("helmetProtection: 0.60", shown);
		Assert.Contains("vestDescription: The KEVLAR VEST.", shown);
		Assert.Contains("vestMobility: 0.30", shown);
		Assert.Contains("grenadeDescription: A FLASHBANG.", shown);
		Assert.Contains("primaryDescription: The AK47.", shown);
		Assert.Contains("primaryDamage: 0.40", shown);
		// The helmet tab shows an icon object, while the primary gun tab shows the gun's name as
		// text.
		Assert.Equal("itemIcon", menu.helmetTab.displayImage.name);
		Assert.Equal("AK47", menu.primaryTab.displayImage.GetComponentsInChildren<SpriteText>()[0].Text);

		Do("tap confirmButton");
		Assert.Equal("mainPanel", Find<UIPanelManager>("menuManager").CurrentPanel.name);
		CharacterParams chosen = menu.GetCharacterParams();
		Assert.Equal("AK47", chosen.weapons[0].gun);
		Assert.Equal(new string[] { "Silencer" }, chosen.weapons[0].addons);
		// Items come back with the helmet first and then the vest.
		Assert.Equal(new string[] { "CombatHelmet", "KevlarVest" }, chosen.items);
		Assert.Equal("Flashbang", chosen.grenade);
	}

	[Fact]
	public void TheLastLoadoutIsRestoredOnlyWhenEverythingInItIsOwned()
	{
		CharacterParams saved = new CharacterParams();
		saved.weapons = new GunParams[] { new GunParams { gun = "M16", addons = new string[] { "" } }, new GunParams { gun = "DesertEagle", addons = new string[0] } };
		saved.items = new string[] { "HeavyArmor" };
		saved.grenade = "FragGrenade";
		Boot("MainMenu");
		// The saved loadout is written after a first boot, so the reload that follows reads it as
		// the last one used.
		PlayerPrefs.SetString("lastParams", saved.Serialize());
		LoadoutMenu menu = BootOwning("M16", "DesertEagle", "HeavyArmor");
		Assert.Equal("M16", menu.GetCharacterParams().weapons[0].gun);
		Assert.Equal(new string[] { "HeavyArmor" }, menu.GetCharacterParams().items);

		// Once one saved item is no longer owned, the whole saved loadout is dropped. The guns
		// fall back to MAC10 and Beretta92 and no items are chosen, rather than only the armor
		// being removed.
		GameDataManager.localPlayerData.ownedItems.Remove("HeavyArmor");
		Engine.Load("MainMenu");
		Do("wait 0.5");
		CharacterParams restored = Find<LoadoutMenu>("loadoutMenu").GetCharacterParams();
		Assert.Equal("MAC10", restored.weapons[0].gun);
		Assert.Equal("Beretta92", restored.weapons[1].gun);
		Assert.Empty(restored.items);
		menu = Find<LoadoutMenu>("loadoutMenu");
		// Setting an unowned helmet directly still leaves nothing selected.
		menu.helmetMenu.SetItem("CombatHelmet");
		Do("wait 0.2");
		Assert.Equal("", menu.helmetMenu.GetSelected());
	}

	[Fact]
	public void ValidateParamsRefusesAnythingUnownedOrMissing()
	{
		Boot("MainMenu");
		LoadoutMenu menu = BootOwning("Silencer");
		// This is built fresh for each case because every case below changes one field. MAC10 and
		// FragGrenade pass without being added to the owned list.
		System.Func<CharacterParams> valid = () => new CharacterParams {
			weapons = new GunParams[] { new GunParams { gun = "MAC10", addons = new string[] { "", "Silencer" } } },
			items = new string[] { "" }, grenade = "FragGrenade" };
		Assert.True(menu.ValidateParams(valid()));
		// Each line swaps in one unowned name or one null array, and each must be refused.
		CharacterParams p = valid(); p.weapons[0].gun = "AK47"; Assert.False(menu.ValidateParams(p));
		p = valid(); p.weapons[0].addons = new string[] { "ExtendedClip" }; Assert.False(menu.ValidateParams(p));
		p = valid(); p.items = new string[] { "KevlarVest" }; Assert.False(menu.ValidateParams(p));
		p = valid(); p.grenade = "Flashbang"; Assert.False(menu.ValidateParams(p));
		p = valid(); p.weapons = null; Assert.False(menu.ValidateParams(p));
		p = valid(); p.items = null; Assert.False(menu.ValidateParams(p));
		p = valid(); p.grenade = null; Assert.False(menu.ValidateParams(p));
	}

	[Fact]
	public void ALockedEntryOpensThePurchaseMenu()
	{
		Boot("MainMenu");
		// Tapping an unowned entry opens the purchase menu instead of selecting it; the wait gives
		// the menu time to appear.
		Do("tap HeavyArmorEntry", "wait 3");
		string shown = Show();
		Assert.Contains("purchaseTitle: HEAVY ARMOR", shown);
		Assert.Contains("purchaseProtection: 0.80", shown);
		Do("tap cancelButton");
		Assert.DoesNotContain("purchaseTitle", Show());
		Assert.DoesNotContain("noticeText", Show());

		// A gun has no protection stat, so its purchase panel shows no protection line.
		Do("tap primaryGuns/SPAS12Entry");
		shown = Show();
		Assert.Contains("purchaseTitle: SPAS12", shown);
		Assert.DoesNotContain("purchaseProtection", shown);
	}

	[Fact]
	public void ArmoryButtonsCallTheirHandlerAndFollowTheSelection()
	{
		Boot("MainMenu");
		ArmoryMenuButton button = new GameObject("armoryButton").AddComponent<ArmoryMenuButton>();
		button.button = button.gameObject.AddComponent<UIButton>();
		// This first tap comes before any handler is set, and it must not fail.
		Do("tap armoryButton");
		ArmoryMenuButton tapped = null;
		button.buttonHandler = b => tapped = b;
		Do("tap armoryButton");
		Assert.Same(button, tapped);

		ArmoryMenuItemButton item = new GameObject("armoryItem").AddComponent<ArmoryMenuItemButton>();
		item.button = item.gameObject.AddComponent<UIRadioBtn>();
		item.text = new GameObject("armoryItemLabel").AddComponent<SpriteText>();
		item.lockImage = new GameObject("armoryLock").AddComponent<UIButton>();
		item.trueColor = new Color(1, 0, 0);
		item.falseColor = new Color(0, 0, 1);
		ArmoryMenuItemButton enabled = null;
		item.AddEnabledDelegate(b => enabled = b);
		item.SetButtonValues(new ArmoryButtonData { title = "AK47", owned = false });
		// Enable notifies the delegate and paints the label and lock in trueColor, even though the
		// item is marked as not owned. Disable repaints the lock in falseColor, and owning the
		// item makes the lock fully transparent.
		item.Enable();
		Do("wait 0.2");
		Assert.Equal("AK47", item.text.Text);
		Assert.Same(item, enabled);
		Assert.Equal(item.trueColor, item.text.color);
		Assert.Equal(item.trueColor, item.lockImage.color);
		item.Disable();
		Assert.Equal(item.falseColor, item.lockImage.color);
		item.SetOwned(true);
		Assert.Equal(0f, item.lockImage.color.a);
	}

	[Fact]
	public void InAMatchALockedEntryStaysUnchosenUntilBoughtThenUnlocksInEveryList()
	{
		StartMatch(false);
		// Cancelling the purchase must not select the locked add-on.
		Do("tap primaryAddons/SilencerEntry", "tap cancelButton");
		LoadoutMenu menu = Find<LoadoutMenu>("loadoutMenu");
		Assert.Empty(menu.GetCharacterParams().weapons[0].addons);
		Do("tap primaryAddons/SilencerEntry");
		Assert.Contains("purchaseTitle: SILENCER", Show());
		Do("tap buyButton", "tap yesButton", "wait 1");
		Assert.Equal(new string[] { "Silencer" }, menu.GetCharacterParams().weapons[0].addons);
		// After the purchase, the same add-on in the secondary list is unlocked as well.
		Assert.False(Find<LoadoutSubmenuButton>("secondaryAddons/SilencerEntry").locked);
	}
}
