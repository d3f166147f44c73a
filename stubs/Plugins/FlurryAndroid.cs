// Stand-in for the Flurry Android analytics plugin: sessions and events are printed.
using System;
using System.Collections.Generic;
using System.Linq;

public class FlurryAndroid
{
	public static void onStartSession(string apiKey)
	{
		Console.WriteLine("[analytics] session started " + apiKey);
	}

	public static void logEvent(string eventName)
	{
		Console.WriteLine("[analytics] event " + eventName);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		if (parameters == null) { logEvent(eventName); return; }
		Console.WriteLine("[analytics] event " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
	}
}
