// Stand-in for the game's data server: a small HttpListener program on localhost that keeps players
// (id, unlock points, owned items) and the shop's prices in memory, seeded from shop.txt. Form
// fields arrive encoded by GameSecurity.Encrypt, which it reads back with the same key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class DataServer
{
	const string KEY = "td-shooter-form";

	class Player { public int points; public List<string> owned; }

	int startPoints;
	List<string> starterItems = new List<string>();
	Dictionary<string, int> prices = new Dictionary<string, int>();
	Dictionary<string, int> products = new Dictionary<string, int>();
	Dictionary<string, Player> players = new Dictionary<string, Player>();
	HttpListener listener = new HttpListener();

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
		Start(port);
		Console.WriteLine("data server on http://localhost:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>Serves on localhost at the port from a background thread.</summary>
	public static DataServer Start(int port)
	{
		DataServer server = new DataServer();
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "shop.txt")))
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) continue;
			if (w[0] == "points") server.startPoints = int.Parse(w[1]);
			else if (w[0] == "owned") server.starterItems.AddRange(w[1..]);
			else if (w[0] == "price") server.prices[w[1]] = int.Parse(w[2]);
			else if (w[0] == "iap") server.products[w[1]] = int.Parse(w[2]);
		}
		server.listener.Prefixes.Add("http://localhost:" + port + "/");
		server.listener.Start();
		new Thread(server.Serve) { IsBackground = true }.Start();
		return server;
	}

	public void Stop() { listener.Close(); }

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			string answer;
			lock (players) answer = Answer(context.Request.Url.AbsolutePath.Trim('/'), Form(context.Request));
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			context.Response.ContentType = "text/plain";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	static Dictionary<string, string> Form(HttpListenerRequest request)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		string body = new StreamReader(request.InputStream).ReadToEnd();
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split('=');
			fields[WebUtility.UrlDecode(kv[0])] = Decode(WebUtility.UrlDecode(kv[1]));
		}
		return fields;
	}

	static string Decode(string encoded)
	{
		try
		{
			byte[] bytes = Convert.FromBase64String(encoded);
			for (int i = 0; i < bytes.Length; i++) bytes[i] ^= (byte)KEY[i % KEY.Length];
			return Encoding.UTF8.GetString(bytes);
		}
		catch (FormatException) { return ""; }
	}

	string Answer(string path, Dictionary<string, string> form)
	{
		string id;
		if (!form.TryGetValue("gc_id", out id) || id == "") return "noPlayer";
		Player player;
		if (!players.TryGetValue(id, out player))
		{
			player = new Player { points = startPoints, owned = new List<string>(starterItems) };
			players[id] = player;
		}
		switch (path)
		{
			case "playerData":
				List<string> shop = new List<string>();
				foreach (KeyValuePair<string, int> p in prices) shop.Add(p.Key + ":" + p.Value);
				return player.points + "\n" + string.Join(",", player.owned) + "\n" + string.Join(",", shop);
			case "purchaseItem":
				string item = form.GetValueOrDefault("item", "");
				if (player.owned.Contains(item)) return "alreadyOwn";
				if (!prices.ContainsKey(item)) return "unknownItem";
				if (player.points < prices[item]) return "cannotAfford";
				player.points -= prices[item];
				player.owned.Add(item);
				return "success";
			case "validateReceipt":
				string receipt = form.GetValueOrDefault("receipt", "");
				string product = receipt.StartsWith("receipt:") ? receipt.Substring(8) : "";
				if (!products.ContainsKey(product)) return "fail";
				player.points += products[product];
				return "success";
		}
		return "unknownRequest";
	}
}
