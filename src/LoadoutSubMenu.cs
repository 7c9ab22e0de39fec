using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of LoadoutSubmenuButtons, one per value; the one enabled is the selected item.
/// </summary>
public class LoadoutSubMenu : MonoBehaviour
{
	public GameObject buttonPrefab;
	public Transform buttonContainer;
	public SubmenuButtonEnabledDelegate itemSelectedDelegate;
	public LoadoutSubmenuButton selectedItem;

	protected List<LoadoutSubmenuButton> buttons = new List<LoadoutSubmenuButton>();

	public void SetValues (string[] names, string[] values, bool[] locks)
	{
		foreach (LoadoutSubmenuButton old in buttons)
			Destroy(old.gameObject);
		buttons.Clear();
		for (int i = 0; i < values.Length; i++)
		{
			LoadoutSubmenuButton button = ((GameObject)Instantiate(buttonPrefab)).GetComponent<LoadoutSubmenuButton>();
			button.gameObject.name = (values[i] == string.Empty ? "NONE" : values[i]) + "Entry";
			button.transform.parent = buttonContainer;
			button.transform.localPosition = new Vector3(0, -i, 0);
			button.SetButtonValues(names[i], values[i], locks[i]);
			button.AddEnabledDelegate(ButtonEnabledHandler);
			buttons.Add(button);
		}
	}

	/// <summary>
	/// A locked entry is handed on (to open its purchase) but the selection stays where it was.
	/// </summary>
	public void ButtonEnabledHandler (LoadoutSubmenuButton button)
	{
		LoadoutSubmenuButton previous = selectedItem;
		if (!button.locked || previous == null)
			selectedItem = button;
		if (itemSelectedDelegate != null)
			itemSelectedDelegate(button);
		if (selectedItem != button)
			previous.Enable();
	}

	public void SelectItem (int index)
	{
		buttons[index].Enable();
	}

	public void SelectItem (string value)
	{
		LoadoutSubmenuButton button = GetItem(value);
		if (button != null)
			button.Enable();
	}

	public LoadoutSubmenuButton GetItem (string value)
	{
		return buttons.Find(b => b.buttonValue == value);
	}
}
