/*
 * One shared prompt (instance set in Awake) that shows an item's title and description, taken from
 * its prefab, and reports buy or cancel to a single handler. Awake wires both buttons and hides
 * the prompt, so each Show activates it. SetGrenade hides the two stat bars, while SetItem sets
 * them moving toward the given values. Close hides the prompt before calling the handler, so the
 * handler can open it again.
 */
using UnityEngine;

/// <summary>
/// Shows an item offered for purchase; buy and cancel answer the handler and close the menu.
/// </summary>
public class LoadoutPurchaseMenu : MonoBehaviour
{
	public static LoadoutPurchaseMenu instance;

	public SpriteText titleText;
	public SpriteText descriptionText;
	public GunStatBar protectionBar;
	public GunStatBar mobilityBar;
	public UIButton buyButton;
	public UIButton cancelButton;
	public float barSpeed = .5f;

	protected NoticeWindowDecisionHandler handler;

	void Awake ()
	{
		instance = this;
		buyButton.scriptWithMethodToInvoke = this;
		buyButton.methodToInvoke = "BuyHandler";
		cancelButton.scriptWithMethodToInvoke = this;
		cancelButton.methodToInvoke = "CancelHandler";
		gameObject.SetActiveRecursively(false);
	}

	public void SetGrenade (string itemName, NoticeWindowDecisionHandler decisionHandler)
	{
		Show(itemName, decisionHandler);
		// This must follow Show, which reactivates every child, bars included.
		protectionBar.gameObject.SetActiveRecursively(false);
		mobilityBar.gameObject.SetActiveRecursively(false);
	}

	public void SetItem (string itemName, float protectionValue, float mobilityValue, NoticeWindowDecisionHandler decisionHandler)
	{
		Show(itemName, decisionHandler);
		// At the default speed of .5 a bar moving from 0 to 1 takes 2 seconds.
		protectionBar.SetValue(protectionValue, barSpeed);
		mobilityBar.SetValue(mobilityValue, barSpeed);
	}

	void Show (string itemName, NoticeWindowDecisionHandler decisionHandler)
	{
		gameObject.SetActiveRecursively(true);
		// A new call replaces the handler, so a prompt reopened while open never answers the
		// earlier handler.
		handler = decisionHandler;
		GameObject prefab = ObjectPool.instance.GetObjectPrefab(itemName);
		Gun gun = prefab.GetComponent<Gun>();
		Grenade grenade = prefab.GetComponent<Grenade>();
		CharacterItem item = prefab.GetComponent<CharacterItem>();
		// Checks Gun, then Grenade, then CharacterItem, and otherwise uses the upper-cased item
		// name.
		titleText.Text = gun != null ? gun.displayName : (grenade != null ? grenade.displayName : (item != null ? item.displayName : itemName.ToUpper()));
		descriptionText.Text = gun != null ? gun.description : (grenade != null ? grenade.description : (item != null ? item.description : ""));
	}

	public void BuyHandler ()
	{
		Close(true);
	}

	public void CancelHandler ()
	{
		Close(false);
	}

	void Close (bool confirmed)
	{
		gameObject.SetActiveRecursively(false);
		if (handler != null)
			handler(confirmed);
	}
}
