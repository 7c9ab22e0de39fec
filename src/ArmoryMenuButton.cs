/*
 * Wraps a UIButton so that a press, routed by method name to ButtonHandler, passes this component
 * to an optional buttonHandler delegate. SetButtonValues fills the label and the data string.
 */
using UnityEngine;

public class ArmoryMenuButton : MonoBehaviour
{
	
	public SpriteText title;
	public string data;
	public StoreKitProduct product;
	public UIButton button;
	public ArmoryMenuButtonDelegate buttonHandler;
	
	public ArmoryMenuButton()
	{
	}
	
	
	
	// Use this for initialization
	private void Start ()
	{
		button.scriptWithMethodToInvoke = this;
		button.methodToInvoke = "ButtonHandler";
	}
	
	public void SetButtonValues(string _title, string _data)
	{
		title.Text = _title;
		data = _data;
	}
	
	public void ButtonHandler()
	{
		if (buttonHandler != null)
			buttonHandler(this);
	}
}
