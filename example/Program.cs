// The start: `dotnet run --project example [--edit SCENE]`, then one command a line (see README).
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		bool edit = args.Length >= 2 && args[0] == "--edit";
		Host.Boot(edit ? args[1] : "Splash", edit);
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!Host.Execute(line)) break;
		UnityEngine.PlayerPrefs.Save();
		return 0;
	}
}
