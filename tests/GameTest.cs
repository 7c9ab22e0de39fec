using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>Each test boots the example host on a scene, with the data server stand-in on a free
/// loopback port (one for the whole run; every boot is a new player).</summary>
public abstract class GameTest
{
	static GameTest()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		DataServer.Start(port);
		Globals.DATA_SERVER_ADDRESS_ROOT = "http://localhost:" + port + "/";
	}

	protected static void Boot(string scene)
	{
		Host.Boot(scene);
		StoreKitBinding.paid = false;
		OpenClikPlugin.hidden = false;
	}

	/// <summary>Runs host commands; fails on a command the host cannot carry out.</summary>
	protected static string Do(params string[] lines)
	{
		string output = "";
		foreach (string line in lines)
		{
			output = Host.Do(line);
			Assert.False(output.StartsWith("nothing") || output.StartsWith("unknown") || output.StartsWith("no keyboard"), output);
			Assert.DoesNotContain(Debug.log, l => l.Contains("Exception"));
		}
		return output;
	}

	protected static string Show() { return Host.Show(); }

	protected static T Find<T>(string name) where T : class { return Host.Find(name).GetComponent<T>(); }

	/// <summary>Creates a game on the first map from the main menu and spawns with the default loadout.</summary>
	protected static void StartMatch(bool spawn = true)
	{
		Boot("MainMenu");
		Do("tap createGameButton", "wait 1");
		if (spawn) Do("tap confirmButton", "wait 1");
	}
}
