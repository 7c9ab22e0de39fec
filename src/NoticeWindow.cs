/*
 * Shows a modal notice whose buttons call YesHandler or NoHandler by name. Both close the window
 * and pass true or false to the handler from the latest ShowNotice. The two-button form runs the
 * one-button form and then turns the second button back on.
 */
using UnityEngine;

/// <summary>
/// A notice with one or two buttons; a button answers the handler (yes true, no false) and closes.
/// </summary>
public class NoticeWindow : MonoBehaviour
{
	public static NoticeWindow instance;

	public SpriteText text;
	public UIButton yesButton;
	public SpriteText yesText;
	public UIButton noButton;
	public SpriteText noText;

	protected NoticeWindowDecisionHandler handler;

	void Awake ()
	{
		instance = this;
		yesButton.scriptWithMethodToInvoke = this;
		yesButton.methodToInvoke = "YesHandler";
		noButton.scriptWithMethodToInvoke = this;
		noButton.methodToInvoke = "NoHandler";
		gameObject.SetActiveRecursively(false);
	}

	public void ShowNotice (string message, string yesLabel, string noLabel, NoticeWindowDecisionHandler decisionHandler)
	{
		ShowNotice(message, yesLabel, decisionHandler);
		noButton.gameObject.SetActiveRecursively(true);
		noText.Text = noLabel;
	}

	public void ShowNotice (string message, string buttonLabel, NoticeWindowDecisionHandler decisionHandler)
	{
		gameObject.SetActiveRecursively(true);
		noButton.gameObject.SetActiveRecursively(false);
		text.Text = message;
		yesText.Text = buttonLabel;
		handler = decisionHandler;
	}

	public void YesHandler ()
	{
		Close(true);
	}

	public void NoHandler ()
	{
		Close(false);
	}

	void Close (bool confirmed)
	{
		// The handler is cleared before it is called, so a handler that opens a new notice keeps
		// that new notice's handler.
		NoticeWindowDecisionHandler decisionHandler = handler;
		handler = null;
		gameObject.SetActiveRecursively(false);
		if (decisionHandler != null)
			decisionHandler(confirmed);
	}
}
