// Stand-in for UnityEngine's built-in networking: a loopback. An RPC runs the [RPC] method at once
// where the local player is among its targets; every RPC meant for another player goes to a log the
// host reads, and the host can deliver an RPC as if another player had sent it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute { }

	public struct NetworkPlayer
	{
		public int id;
		public NetworkPlayer(int id) { this.id = id; }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).id == id; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return id.ToString(); }
	}

	public struct NetworkViewID
	{
		public int id;
		public NetworkPlayer owner;
	}

	public struct NetworkMessageInfo
	{
		public NetworkPlayer sender;
		public double timestamp;
	}

	public class SentRPC
	{
		public NetworkView view;
		public string name;
		public RPCMode mode;
		public NetworkPlayer? target;
		public object[] args;
	}

	public static class Network
	{
		public static bool isServer;
		public static bool isClient;
		public static NetworkPlayer player;
		public static List<NetworkPlayer> connections = new List<NetworkPlayer>();
		public static List<SentRPC> sent = new List<SentRPC>();
		static int lastViewID;
		static int lastPlayer;

		public static double time { get { return Time.time; } }

		public static void Reset()
		{
			isServer = isClient = false;
			player = new NetworkPlayer(0);
			lastPlayer = 0;
			connections.Clear();
			sent.Clear();
		}

		/// <summary>
		/// In this stub this only sets the server flags; the connection count, port and NAT
		/// arguments are ignored and nothing listens, unlike Unity, which starts a server on that
		/// port.
		/// </summary>
		public static void InitializeServer(int connections, int listenPort, bool useNat)
		{
			isServer = true;
			isClient = false;
		}

		public static void Disconnect()
		{
			isServer = isClient = false;
			connections.Clear();
		}

		/// <summary>The host's part: another player connects; the scene hears OnPlayerConnected.</summary>
		public static NetworkPlayer Connect()
		{
			NetworkPlayer p = new NetworkPlayer(++lastPlayer);
			connections.Add(p);
			Engine.Broadcast("OnPlayerConnected", p);
			return p;
		}

		public static void Leave(NetworkPlayer p)
		{
			connections.Remove(p);
			Engine.Broadcast("OnPlayerDisconnected", p);
		}

		public static NetworkViewID AllocateViewID()
		{
			return new NetworkViewID { id = ++lastViewID, owner = player };
		}

		/// <summary>
		/// This does nothing in this stub, unlike Unity, which removes the buffered RPCs sent with
		/// that view ID.
		/// </summary>
		public static void RemoveRPCs(NetworkViewID viewID) { }

		/// <summary>
		/// This stub always gives 0, where Unity gives the average ping to that player in
		/// milliseconds.
		/// </summary>
		public static int GetAveragePing(NetworkPlayer p) { return 0; }

		/// <summary>Runs an RPC on a view as if the given player had sent it.</summary>
		public static object Deliver(NetworkView view, NetworkPlayer sender, string name, params object[] args)
		{
			foreach (Component c in view.gameObject.components.ToArray())
			{
				foreach (MethodInfo m in c.GetType().GetMethods())
				{
					if (m.Name != name || m.GetCustomAttribute<RPC>() == null) continue;
					ParameterInfo[] ps = m.GetParameters();
					object[] callArgs = args;
					if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo))
					{
						callArgs = new object[args.Length + 1];
						args.CopyTo(callArgs, 0);
						callArgs[args.Length] = new NetworkMessageInfo { sender = sender, timestamp = time };
					}
					if (ps.Length == callArgs.Length) return m.Invoke(c, callArgs);
				}
			}
			throw new MissingMethodException("no RPC " + name + " on " + view.gameObject.name);
		}
	}

	public class NetworkView : Behaviour
	{
		public NetworkViewID viewID;

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			bool local = mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer);
			if (!local || Network.connections.Count > 0 || Network.isClient) Network.sent.Add(new SentRPC { view = this, name = name, mode = mode, args = args });
			if (local) Network.Deliver(this, Network.player, name, args);
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			if (target == Network.player) Network.Deliver(this, Network.player, name, args);
			else Network.sent.Add(new SentRPC { view = this, name = name, target = target, args = args });
		}

		/// <summary>Every player here is in scope of every view.</summary>
		public void SetScope(NetworkPlayer player, bool relevant) { }
	}
}
