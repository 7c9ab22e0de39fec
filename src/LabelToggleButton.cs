/*
 * Steps a label through displayNames each time either wired button is pressed. The new index goes
 * to changedDelegate, except for the first index that is set.
 */
using UnityEngine;

public class LabelToggleButton : MonoBehaviour {
	public string[] displayNames;
	
	public UIButton button;
	public UIStateToggleBtn toggleButton;
	public SpriteText text;
	
	public int currentIndex = -1;
	private bool firstTime = true;

	public ToggleButtonChangedDelegate changedDelegate;
	
	void Start () {
		if (button != null) {
			button.scriptWithMethodToInvoke = this;
			button.methodToInvoke = "ButtonHandler";
		}
		
		if (toggleButton != null) {
			toggleButton.scriptWithMethodToInvoke = this;
			toggleButton.methodToInvoke = "ButtonHandler";
		}
		
		if (displayNames != null && displayNames.Length > 0)
			SetNames(displayNames);
	}
	
	public void SetNames(string[] names) {
		displayNames = names;
		SetIndex(0);
	}
	
	public void ButtonHandler() {
		// Wraps to the start: with three names, index 2 goes to 0, and from the initial -1 it goes
		// to 0.
		int index = currentIndex+1 < displayNames.Length ? currentIndex+1 : 0;
		
		SetIndex(index);
	}
	
	public void SetIndex(int index) {
		// Any out-of-range index, including every index into an empty array, leaves the label
		// unchanged.
		if (index < 0 || index >= displayNames.Length)
			return;
		
		currentIndex = index;
		text.Text = displayNames[currentIndex];
		
		if (firstTime) {
			firstTime = false;
		}
		else {
			if (changedDelegate != null)
				changedDelegate(currentIndex);
		}
	}
}
