/*
 * Drives one radio button in the armory list, with a lock overlay for items that are not owned.
 * Enable and Disable calls made before Start are held in initialValueSet and initialValue, and
 * Start writes them to the button after attaching ValueChangedHandler; calls made after Start set
 * the value at once. A change recolors the text and, while locked, the lock image. Only switching
 * on notifies the enabled delegates.
 */
using UnityEngine;

public class ArmoryMenuItemButton : MonoBehaviour
{
	public UIRadioBtn button;
	public SpriteText text;
	public event ArmoryButtonEnabledDelegate enabledDelegate;
	public ArmoryButtonData buttonValue;
	public UIButton lockImage;
	public Color trueColor;
	public Color falseColor;
	public Vector3 lockedPosition;
	public Vector3 unlockedPosition;
	public bool autoStateChange = true;
	/// <summary>
	/// Starts true, so an item counts as locked until SetOwned(true) runs.
	/// </summary>
	protected bool locked = true;
	protected bool started = false;
	protected bool initialValueSet = false;
	protected bool initialValue = false;
	
	// Use this for initialization
	private void Start ()
	{
		if (locked)
		{
			lockImage.SetColor(falseColor);
		}
		button.AddValueChangedDelegate(ValueChangedHandler);
		started = true;
		
		if (initialValueSet)
		{
			button.Value = initialValue;
		}
	}
	
	public void Disable ()
	{
		if (started)
		{
			button.Value = false;
		}
		else
		{
			initialValueSet = true;
			initialValue = false;
		}
	}
	
	public void Enable ()
	{
		if (started)
			button.Value = true;
		else
		{
			initialValueSet = true;
			initialValue = true;
		}
	}
	
	public void SetButtonValues(ArmoryButtonData data)
	{
		text.Text = data.title;
		buttonValue = data;
		SetOwned(data.owned);
	}
	
	public void SetOwned (bool owned)
	{
		if (owned)
		{
			// Ownership hides the lock by giving it a fully transparent color rather than
			// disabling it.
			lockImage.SetColor(new Color (0, 0, 0, 0));
			locked = false;
			text.transform.localPosition = unlockedPosition;
		}
		else
		{
			if (button.Value)
				lockImage.SetColor(trueColor);
			else
				lockImage.SetColor(falseColor);
			locked = true;
			text.transform.localPosition = lockedPosition;
		}
	}
	
	public void ValueChangedHandler (IUIObject obj)
	{
		if (button.Value)
		{
			text.SetColor(trueColor);
			if (locked)
				lockImage.SetColor(trueColor);
			if (enabledDelegate != null)
				enabledDelegate(this);
		}
		else
		{
			text.SetColor(falseColor);
			if (locked)
				lockImage.SetColor(falseColor);
		}
	}
	
	public void AddEnabledDelegate(ArmoryButtonEnabledDelegate del)
	{
		enabledDelegate += del;
	}
}
