// The console host: plays the engine's part. It builds each scene in code, steps frames and reads
// commands from standard input (see Host.Do).
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string address = Environment.GetEnvironmentVariable("DATA_SERVER_ADDRESS_ROOT");
		if (!string.IsNullOrEmpty(address)) Globals.DATA_SERVER_ADDRESS_ROOT = address;
		PlayerPrefs.file = System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		Host.Boot(args.Length > 0 ? args[0] : Globals.MAIN_MENU_SCENE_NAME);
		Console.WriteLine(Host.Show());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			string output = Host.Do(line);
			if (output != "") Console.WriteLine(output);
		}
	}
}
