// Stand-in for the EZ GUI widget kit: labels, buttons, radio buttons, progress bars and panels.
// Controls take input through OnInput, which the host calls for a tap, drag or release.
using System.Collections.Generic;
using UnityEngine;

public interface IUIObject { }

public delegate void EZValueChangedDelegate(IUIObject obj);
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, DRAG, RELEASE_OFF }
	public INPUT_EVENT evt;
	public Vector3 devicePos;
}

public class SpriteText : MonoBehaviour
{
	public string Text = "";
	public Color color = Color.white;
	public void SetColor(Color c) { color = c; }
}

public class UIControl : MonoBehaviour, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public Color color = Color.white;
	protected EZInputDelegate inputDelegate;

	public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }
	public void SetColor(Color c) { color = c; }

	/// <summary>The pointer's input for this control: the delegates hear it, and a tap runs the method to invoke.</summary>
	public virtual void OnInput(POINTER_INFO ptr)
	{
		if (inputDelegate != null) inputDelegate(ref ptr);
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			Tapped();
			if (scriptWithMethodToInvoke != null && methodToInvoke != "") Engine.Call(scriptWithMethodToInvoke, methodToInvoke, new object[0]);
		}
	}

	protected virtual void Tapped() { }
}

public class UIButton : UIControl { }

public class UIStateToggleBtn : UIControl { }

public class UIRadioBtn : UIControl
{
	bool value;
	EZValueChangedDelegate changed;

	public void AddValueChangedDelegate(EZValueChangedDelegate del) { changed += del; }

	/// <summary>Turning one on turns off the others under the same parent.</summary>
	public bool Value
	{
		get { return value; }
		set
		{
			this.value = value;
			if (value && transform.parent != null)
			{
				foreach (Transform sibling in transform.parent.children.ToArray())
				{
					UIRadioBtn other = sibling.GetComponent<UIRadioBtn>();
					if (other != null && other != this && other.value) other.Value = false;
				}
			}
			if (changed != null) changed(this);
		}
	}

	protected override void Tapped() { Value = true; }
}

public class UIProgressBar : MonoBehaviour, IUIObject
{
	public float Value;
}

public class UIPanel : MonoBehaviour { }

public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION { Auto, Forwards, Backwards }
	public UIPanel CurrentPanel;
	public void BringIn(UIPanel panel, MENU_DIRECTION direction) { CurrentPanel = panel; }
	public void BringIn(UIPanel panel) { CurrentPanel = panel; }
}

public class UIBistateInteractivePanel : UIPanel
{
	public bool IsShowing;
	public void Reveal() { IsShowing = true; }
	public void Hide() { IsShowing = false; }
}

public class UIManager : MonoBehaviour
{
	public static UIManager instance;
	public Camera rayCamera;
	void Awake() { instance = this; }
}
