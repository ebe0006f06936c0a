using UnityEngine;

/// <summary>
/// Sends game events to the tracking pixel through GoogleAnalyticsHelper and, once a URL is set up,
/// to the stat log.
/// </summary>
public static class Analytics
{
	public static string Version = string.Empty;
	public static string Username = string.Empty;
	private static string statLogURL = string.Empty;

	/// <summary>
	/// A one-way digest of the text in printable hex, so the user name cannot be read back.
	/// </summary>
	public static string EncyrptString (string text)
	{
		byte[] hash = System.Security.Cryptography.SHA256.HashData (System.Text.Encoding.UTF8.GetBytes (text));
		return System.Convert.ToHexString (hash).ToLower ();
	}

	public static void ConnectGoogleAnalytics (string company, string game, string accountID, string domain)
	{
		GoogleAnalyticsHelper.Settings (accountID, domain);
	}

	public static void SetupStatLogging (string url)
	{
		statLogURL = url;
	}

	public static void FullLog (string eventName, string value, int number)
	{
		GoogleAnalyticsHelper.LogEvent (string.Empty, eventName, value, Version, number);
		if (statLogURL.Length == 0)
			return;
		new WWW (statLogURL + "?version=" + WWW.EscapeURL (Version) + "&user=" + WWW.EscapeURL (Username)
			+ "&event=" + WWW.EscapeURL (eventName) + "&value=" + WWW.EscapeURL (value) + "&number=" + number);
	}
}
