/*
 * Drives the in-match HUD through scripted input and checks both what it shows and what it changes
 * in the game. Each test starts a match and feeds Do commands such as taps, touches at screen
 * coordinates, drags, releases and waits. It then reads the rendered text from Show, finds objects
 * by name, or inspects the local character through Me. Together the tests cover the pause and host
 * menus, both grenade controls, gun pick-ups, the capture bar and queued event notifications.
 */
using UnityEngine;
using Xunit;

public class HudTests : GameTest
{
	/// <summary>
	/// Reads through the client controller on each access, so it always follows the character of
	/// the match that is currently loaded.
	/// </summary>
	static CharacterBase Me { get { return NetworkClientController.instance.character; } }

	[Fact]
	public void PauseHidesTheHUDAndResumeBringsItBack()
	{
		StartMatch();
		Do("tap pauseButton");
		Assert.Contains("pauseTitle: PAUSED", Show());
		Assert.DoesNotContain("lifeBar", Show());
		// The pause screen leaves the time scale at 1, so pausing hides the HUD without stopping
		// the game clock.
		Assert.Equal(1f, Time.timeScale);
		Do("tap resumeButton");
		Assert.Contains("lifeBar: 1.00", Show());
		Assert.DoesNotContain("PAUSED", Show());
		Do("tap pauseButton", "tap leaveButton", "wait 0.5");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void TheHostPauseMenuAddsBotsAndTurnsTheCamera()
	{
		StartMatch();
		// The panel is reached through the script that the host menu button invokes, so its
		// showing state can be checked directly and not only through the shown text.
		UIBistateInteractivePanel panel = ((HUDPauseMenu)Find<UIButton>("hostMenuButton").scriptWithMethodToInvoke).panel;
		Do("tap hostMenuButton");
		Assert.True(panel.IsShowing);
		Do("tap addBotButton");
		Assert.True(NetworkController.instance.connectedPlayers[1].bot);
		// Each tap moves the camera to the next mode in this order. The assertion after three
		// further taps expects the camera to sit 12 units straight above the character.
		CameraMode[] modes = { CameraMode.ANGLED, CameraMode.TOP_DOWN_LOOK, CameraMode.TOP_DOWN, CameraMode.ANGLED_LOOK };
		foreach (CameraMode mode in modes)
		{
			Do("tap cameraButton");
			Assert.Equal(mode, NetworkClientController.instance.cameraController.mode);
		}
		Do("tap cameraButton", "tap cameraButton", "tap cameraButton");
		Assert.Equal(Me.transform.position + new Vector3(0, 12, 0), Camera.main.transform.position);
		Do("tap hostResumeButton");
		Assert.False(panel.IsShowing);
		Do("tap hostMenuButton", "tap hostQuitButton", "wait 0.5");
		Assert.Equal("MainMenu", Application.loadedLevelName);

		StartMatch();
		// Flipping the network flags and reloading the map runs the HUD setup as a plain client.
		// That client must get no bot button and must ask the server to start the game.
		Network.isServer = false;
		Network.isClient = true;
		Engine.Load("Warehouse");
		Do("wait 0.2");
		Assert.Null(Host.Find("addBotButton"));
		Assert.Contains(Network.sent, r => r.name == "RequestGameStart");
	}

	[Fact]
	public void TheGrenadeJoystickAimsAndThrows()
	{
		StartMatch();
		Grenade grenade = Me.gunManager.grenade;
		Do("touch 1 Began 100 100");
		Assert.False(Me.aimer.grenadeArrow.active);
		// Touch 1 on the left side does not arm the grenade, but touch 0 near the right edge does.
		// Even so, a 3-pixel move still reads as a zero stick position.
		Do("touch 0 Began 860 100", "touch 0 Moved 863 100");
		Assert.True(Me.aimer.grenadeArrow.active);
		Joystick3D joystick = Find<Joystick3D>("grenadeButton");
		Assert.Equal(Vector2.zero, joystick.position);
		Do("touch 0 Moved 875 100");
		// A 15-pixel offset to the right reads as 0.6 on x. The 30-pixel upward drag below reads
		// as (0, 1), and the arrow then points straight ahead at full length.
		Assert.Equal(0.6f, joystick.position.x, 3);
		Do("touch 1 Began 100 100", "touch 0 Moved 860 130");
		Assert.Equal(new Vector2(0, 1), joystick.position);
		Do("wait 0.1");
		Assert.Equal(0f, Me.aimer.grenadeArrow.transform.localEulerAngles.y);
		Assert.Equal(1f, Me.aimer.grenadeArrow.transform.localScale.z);
		// Releasing the touch throws the held grenade along +z at the grenade speed, matching the
		// upward stick, and removes the grenade button.
		Do("touch 0 Ended 860 130", "wait 1");
		Assert.Same(grenade, Me.gunManager.grenade);
		Assert.Equal(Me.shooter.grenadeSpeed, Thrown().velocity.z);
		Assert.False(Me.aimer.grenadeArrow.active);
		Assert.Null(Host.Find("grenadeButton"));
	}

	[Fact]
	public void TheGrenadeDragButtonThrowsTowardTheReleasePoint()
	{
		StartMatch();
		Do("drag grenadeDragButton 600 400");
		// While it is being dragged, the button stays at a fixed screen position rather than
		// following the finger.
		Assert.Equal(new Vector3(120, 80, 0), Find<HUDGrenadeButton>("grenadeDragButton").transform.position);
		Vector3 target = Camera.main.ScreenToWorldPoint(new Vector3(600, 400, 0));
		Do("release grenadeDragButton 600 400");
		// The expected velocity is the direction from the character to the release point's world
		// position, flattened to y = 0, normalized, and multiplied by the grenade speed.
		Vector3 expected = target - Me.transform.position;
		expected.y = 0;
		Assert.Equal(expected.normalized * Me.shooter.grenadeSpeed, Thrown().velocity);
		Assert.Null(Host.Find("grenadeButton"));

		// The grenade button is gone right after a throw and is back within 0.6 seconds.
		Do("wait 0.6");
		Assert.NotNull(Host.Find("grenadeButton"));
		// A plain tap throws along the current aim, normalized. Aim (0, 0, -2) gives (0, 0,
		// -speed), so the length of the aim vector does not scale the throw.
		Me.aimer.currentAimDireciton = new Vector3(0, 0, -2);
		Do("tap grenadeDragButton");
		Assert.Equal(new Vector3(0, 0, -Me.shooter.grenadeSpeed), Thrown().velocity);
		Do("wait 0.6");
		// A release with no drag before it ignores the release point and also throws along the
		// aim.
		Me.aimer.currentAimDireciton = new Vector3(1, 0, 0);
		Do("release grenadeDragButton 600 400");
		Assert.Equal(new Vector3(Me.shooter.grenadeSpeed, 0, 0), Thrown().velocity);
	}

	[Fact]
	public void WalkingOntoAGunDropOffersItsGunOnce()
	{
		StartMatch();
		GunDrop drop = Find<GunDrop>("gunDrop");
		HUDController.instance.ShowPickUpButton(drop);
		// Hiding on behalf of a different drop leaves the button shown; the null call below does
		// hide it.
		HUDController.instance.HidePickUpButton(new GameObject("otherDrop").AddComponent<GunDrop>());
		Assert.NotNull(Host.Find("pickUpButton"));
		HUDController.instance.HidePickUpButton(null);
		Assert.Null(Host.Find("pickUpButton"));

		Me.transform.position = new Vector3(17, 0, 20);
		// The left stick, held 50 pixels to the right for 0.4 seconds, walks the character from
		// (17, 0, 20) onto the drop, which then offers its AK47.
		Do("touch 0 Began 180 120", "touch 0 Moved 230 120", "wait 0.4", "touch 0 Ended 230 120");
		Assert.Equal("AK47", Find<PickUpButton>("pickUp").gunImage.GetComponentsInChildren<SpriteText>()[0].Text);
		// A pick-up request from some other connection, even one carrying this client's uid, does
		// not swap the gun.
		Network.Deliver(drop.networkView, Network.Connect(), "PickUp", NetworkClientController.uid);
		Assert.Equal("MAC10", Me.gunManager.guns[0].name);
		Do("tap pickUpButton", "wait 0.1");
		Assert.Equal("AK47", Me.gunManager.guns[0].name);
		Assert.Contains("weaponButtonLabel: AK47", Show());
		Assert.Null(Host.Find("gunDrop"));
		Assert.Null(Host.Find("pickUpButton"));
	}

	[Fact]
	public void TheCaptureIndicatorShowsFillsAndHides()
	{
		StartMatch();
		HUDController.instance.ShowCaptureIndicator();
		HUDController.instance.UpdateCaptureIndicator(0.5f);
		Assert.Contains("captureBar: 0.50", Show());
		HUDController.instance.HideCaptureIndicator();
		Assert.DoesNotContain("captureBar", Show());
	}

	[Fact]
	public void EventNotificationsShowOneAfterAnotherThenFadeOut()
	{
		StartMatch();
		// The two notifications queue. The first stays up for about three seconds before the
		// second replaces it, and a count of 0 shows no number line.
		HUDController.instance.ShowEventNotification("double kill", 2);
		HUDController.instance.ShowEventNotification("headshot", 0);
		HUDEventNotification panel = HUDController.instance.eventNotification;
		Do("wait 0.1");
		Assert.Contains("eventName: DOUBLE KILL", Show());
		Assert.Contains("eventNumber: 2", Show());
		// The panel starts at scale 2 and has shrunk to 1, with full alpha, 0.8 seconds in.
		Assert.Equal(2f, panel.transform.localScale.x);
		Do("wait 0.7");
		Assert.Equal(1f, panel.transform.localScale.x);
		Assert.Equal(1f, panel.nameText.renderer.material.GetColor("_Color").a);
		Do("wait 2.5");
		Assert.Contains("eventName: HEADSHOT", Show());
		Assert.DoesNotContain("eventNumber", Show());
		// About 7.3 seconds after the first call, the panel is inactive and fully transparent.
		Do("wait 4");
		Assert.False(panel.gameObject.active);
		Assert.Equal(0f, panel.nameText.renderer.material.GetColor("_Color").a);
	}
}
