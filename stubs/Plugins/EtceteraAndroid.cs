// Stand-in for the Etcetera Android plugin's native alerts: an alert is printed; its buttons are pressed through pressAlertButton.
using System;

public class EtceteraAndroid
{
	static string[] buttons;

	public static void showAlert(string title, string message, string positiveButton) { showAlert(title, message, positiveButton, null); }

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		buttons = negativeButton == null ? new[] { positiveButton } : new[] { positiveButton, negativeButton };
		Console.WriteLine("[alert] " + title + ": " + message + " [" + string.Join("|", buttons) + "]");
	}

	/// <summary>
	/// Not in the plugin: plays a user's tap, giving false when no alert is open or no button has
	/// that text.
	/// </summary>
	public static bool pressAlertButton(string buttonText)
	{
		if (buttons == null || Array.IndexOf(buttons, buttonText) < 0) return false;
		buttons = null;
		Console.WriteLine("[alert] pressed " + buttonText);
		EtceteraAndroidManager.ButtonClicked(buttonText);
		return true;
	}
}

public class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	internal static void ButtonClicked(string buttonText) { if (alertButtonClickedEvent != null) alertButtonClickedEvent(buttonText); }
}
