// The host's commands: tap, drag, release, touch, type, wait, show. Each command is followed by a
// frame, so its effects show.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Seconds stepped after each input command, so a tap's effects have run before the next
	/// command is read.
	/// </summary>
	public const float FRAME = 0.1f;

	/// <summary>Clears the engine, builds the prefabs and the objects kept across scenes, lets the
	/// player data arrive, then loads the scene.</summary>
	public static void Boot(string scene)
	{
		// Engine.Reset comes first so that nothing from an earlier boot is left for Find or Show
		// to match.
		Engine.Reset();
		Scenes.Register();
		Engine.Run(0.3f);
		Engine.Load(scene);
		Engine.Run(0.3f);
	}

	public static string Do(string line)
	{
		// Split on single spaces: a blank line gives words[0] == "", which the empty case accepts,
		// e.g. "drag Stick 0.5 -1" gives name Stick, x 0.5, y -1.
		string[] words = line.Trim().Split(' ');
		// Numbers parse with the invariant culture, so "0.5" reads the same under any locale.
		Func<int, float> at = i => float.Parse(words[i], CultureInfo.InvariantCulture);
		switch (words[0])
		{
			case "tap": return Input(words[1], POINTER_INFO.INPUT_EVENT.TAP, Vector3.zero);
			case "drag": return Input(words[1], POINTER_INFO.INPUT_EVENT.DRAG, new Vector3(at(2), at(3), 0));
			case "release": return Input(words[1], POINTER_INFO.INPUT_EVENT.RELEASE, new Vector3(at(2), at(3), 0));
			case "touch":
				// Example "touch 0 began 100 200": touch 0, phase Began (matched ignoring case) at
				// (100, 200).
				UnityEngine.Input.SetTouch(int.Parse(words[1]), (TouchPhase)Enum.Parse(typeof(TouchPhase), words[2], true), at(3), at(4));
				Engine.Step(FRAME);
				return "";
			case "type":
				// Substring(4) drops the word "type" and keeps the rest whole, so "type hello
				// world" types "hello world" with its inner space.
				if (!iPhoneKeyboard.Type(line.Trim().Substring(4).Trim())) return "no keyboard is open";
				Engine.Step(FRAME);
				return "";
			case "wait":
				// Unlike the other commands, wait runs the given seconds instead of one FRAME.
				Engine.Run(at(1));
				return "";
			case "show": return Show();
			case "": return "";
		}
		return "unknown command: " + words[0];
	}

	static string Input(string name, POINTER_INFO.INPUT_EVENT evt, Vector3 position)
	{
		GameObject target = Find(name);
		UIControl control = target == null ? null : target.GetComponent<UIControl>();
		// Also answers when the object exists but has no UIControl, e.g. "nothing to tap named
		// Play".
		if (control == null) return "nothing to " + evt.ToString().ToLower() + " named " + name;
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		ptr.devicePos = position;
		control.OnInput(ptr);
		Engine.Step(FRAME);
		return "";
	}

	/// <summary>The first visible object of that name; "a/b" is b somewhere under a.</summary>
	public static GameObject Find(string path)
	{
		// Only the first and last parts are checked: "a/b/c" finds a visible c under some a, and b
		// is ignored.
		string[] parts = path.Split('/');
		foreach (GameObject go in Engine.objects.ToArray())
		{
			if (go.name != parts[parts.Length - 1] || !Visible(go)) continue;
			if (parts.Length == 1 || HasAncestor(go.transform, parts[0])) return go;
		}
		return null;
	}

	static bool HasAncestor(Transform t, string name)
	{
		// Starts at the parent, so an object named like the first part does not match itself.
		for (Transform p = t.parent; p != null; p = p.parent) if (p.name == name) return true;
		return false;
	}

	/// <summary>Active, not parked off-screen, and inside no panel that is hidden.</summary>
	public static bool Visible(GameObject go)
	{
		// An x of 500 or more either way counts as parked, e.g. x = -600 is hidden.
		if (go.prefab || Math.Abs(go.transform.position.x) >= 500) return false;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (!t.gameObject.active) return false;
			UIBistateInteractivePanel bistate = t.GetComponent<UIBistateInteractivePanel>();
			if (bistate != null && !bistate.IsShowing) return false;
			UIPanelManager manager = t.parent == null ? null : t.parent.GetComponent<UIPanelManager>();
			// A panel under a UIPanelManager counts only while it is that manager's current panel.
			if (manager != null && manager.CurrentPanel != t.GetComponent<UIPanel>()) return false;
		}
		return true;
	}

	/// <summary>The loaded level, whether the server runs, then every visible panel, label, bar and spawned character.</summary>
	public static string Show()
	{
		List<string> lines = new List<string>();
		lines.Add("level: " + Application.loadedLevelName + (Network.isServer ? " (server running)" : ""));
		foreach (GameObject go in Engine.objects.ToArray())
		{
			if (!Visible(go)) continue;
			if (go.GetComponent<UIPanel>() != null) lines.Add("panel: " + go.name);
			LoadoutSubmenuButton entry = go.GetComponent<LoadoutSubmenuButton>();
			if (entry != null) lines.Add(go.name + ": " + entry.text.Text + (entry.locked ? " (locked)" : "") + (entry.button.Value ? " (selected)" : ""));
			SpriteText text = go.GetComponent<SpriteText>();
			// Text inside a loadout entry is skipped here because the entry's line already shows
			// it.
			if (text != null && text.Text != "" && (go.transform.parent == null || go.transform.parent.GetComponent<LoadoutSubmenuButton>() == null)) lines.Add(go.name + ": " + text.Text.Replace("\n", " | "));
			CharacterBase character = go.GetComponent<CharacterBase>();
			if (character != null && character.spawned) lines.Add(go.name + ": " + character.characterName + " spawned at " + character.transform.position);
			UIProgressBar bar = go.GetComponent<UIProgressBar>();
			// Two decimals, e.g. 0.456 prints as 0.46.
			if (bar != null) lines.Add(go.name + ": " + bar.Value.ToString("0.00", CultureInfo.InvariantCulture));
		}
		return string.Join("\n", lines);
	}
}
