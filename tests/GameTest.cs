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

	/// <summary>Another player connects, starts and spawns with the host's loadout: its character.</summary>
	protected static CharacterBase Join()
	{
		NetworkController net = NetworkController.instance;
		NetworkPlayer client = Network.Connect();
		Network.Deliver(net.networkView, client, "RequestGameStart", new NetworkViewID { id = 99, owner = client }, 0.1f);
		Network.Deliver(net.networkView, client, "RequestSpawn", net.GetInfoForPlayer(client).uid, NetworkClientController.instance.lastParams.Serialize());
		return net.GetCharacterForPlayer(client);
	}

	/// <summary>The grenade last thrown, while it flies.</summary>
	protected static Grenade Thrown()
	{
		return Engine.objects.FindLast(go => go.GetComponent<Grenade>() != null && go.GetComponent<Grenade>().thrower != null).GetComponent<Grenade>();
	}

	protected static T Find<T>(string name) where T : class { return Host.Find(name).GetComponent<T>(); }

	/// <summary>Creates a game on the first map from the main menu and spawns with the default loadout.</summary>
	protected static void StartMatch(bool spawn = true)
	{
		Boot("MainMenu");
		Do("tap createGameButton", "wait 1");
		if (spawn) Do("tap confirmButton", "wait 1");
	}
}
