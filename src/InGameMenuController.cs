/*
 * Drives the in-game panels through a UIPanelManager and passes button presses to delegates that
 * the game mode sets. Start binds each button to a handler by name. The pause menu also asks the
 * network client for fresh scores when one exists. The three end-of-match views share one panel
 * and differ only in the texts they fill.
 */
using UnityEngine;

/// <summary>
/// The in-game menus: pause, spawn, the loadout menu alone, and the end of a match.
/// </summary>
public class InGameMenuController : MonoBehaviour
{
	public UIPanelManager panelManager;
	public UIPanel pausePanel;
	public UIPanel spawnPanel;
	public UIPanel loadoutPanel;
	public UIPanel endGamePanel;
	public LoadoutMenu loadoutMenu;

	public UIButton resumeButton;
	public UIButton leaveButton;
	public UIButton spawnButton;
	public UIButton endLeaveButton;

	public SpriteText endTitleText;
	public SpriteText endResultText;
	public SpriteText endWinText;
	public SpriteText scoreboardText;

	public ConfirmDelegate resumeGameDelegate;
	public ConfirmDelegate leaveGameDelegate;
	public ConfirmDelegate requestSpawnDelegate;

	void Start ()
	{
		// Handlers are bound by method-name strings, so these must match the public method names
		// below.
		Wire(resumeButton, "ResumeHandler");
		Wire(leaveButton, "LeaveHandler");
		Wire(spawnButton, "SpawnHandler");
		Wire(endLeaveButton, "EndLeaveHandler");
	}

	void Wire (UIButton button, string method)
	{
		button.scriptWithMethodToInvoke = this;
		button.methodToInvoke = method;
	}

	public void ShowPauseMenu ()
	{
		panelManager.BringIn(pausePanel);
		if (NetworkClientController.instance != null)
			NetworkClientController.instance.RequestGameScores();
	}

	public void ShowSpawnMenu ()
	{
		panelManager.BringIn(spawnPanel);
	}

	public void ShowLoadoutMenuOnly (ConfirmDelegate confirmDelegate)
	{
		loadoutMenu.confirmDelegate = confirmDelegate;
		panelManager.BringIn(loadoutPanel);
	}

	public void ShowEndGame (MPGameResults gameResults)
	{
		panelManager.BringIn(endGamePanel);
		endTitleText.Text = "GAME OVER";
		string results = "";
		// The team line appears only for TDM results.
		if (gameResults.gameType == GameType.TDM)
			results = "GOOD " + gameResults.goodTeamScore + " - BAD " + gameResults.badTeamScore + "\n";
		foreach (MPPlayerData p in gameResults.players)
			results += p.name + "  " + p.score + "  " + p.kills + "/" + p.deaths + "\n";
		// Drops the trailing newline; FFA results with no players leave the text "".
		endResultText.Text = results.TrimEnd('\n');
		// Cleared because the same panel may still hold WIN, LOSE or a high score from another
		// view.
		endWinText.Text = "";
	}

	public void ShowEndGameBotMatch (string playerName, string placeText, bool win)
	{
		panelManager.BringIn(endGamePanel);
		endTitleText.Text = playerName;
		endResultText.Text = placeText;
		endWinText.Text = win ? "WIN" : "LOSE";
	}

	public void ShowEndGameSurvival (string score, string highScore)
	{
		panelManager.BringIn(endGamePanel);
		endTitleText.Text = "GAME OVER";
		endResultText.Text = "SCORE: " + score;
		endWinText.Text = "HIGH SCORE: " + highScore;
	}

	public void ResumeHandler ()
	{
		if (resumeGameDelegate != null)
			resumeGameDelegate();
	}

	public void LeaveHandler ()
	{
		if (leaveGameDelegate != null)
			leaveGameDelegate();
	}

	public void SpawnHandler ()
	{
		if (requestSpawnDelegate != null)
			requestSpawnDelegate();
	}

	public void EndLeaveHandler ()
	{
		// Goes straight to HUDController rather than leaveGameDelegate, so it works without a
		// delegate being set.
		HUDController.instance.LeaveGameHandler();
	}
}
