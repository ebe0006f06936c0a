// Downloads, the news line and analytics against the web services replacement, which
// these tests start, with http_proxy pointed at it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts WebServices.dll under dotnet to serve Folder on a port the system picks, and collects its
/// standard output lines on a background task. It waits up to 20 seconds for a "Listening on "
/// line, then points http_proxy at the address in the first line. Saw and Await search those lines,
/// Clear empties them, and Dispose stops the process and deletes the folder.
/// </summary>
public sealed class WebServices : IDisposable
{
	/// <summary>
	/// Tests write the files to be served here; Dispose deletes it.
	/// </summary>
	public readonly string Folder = Directory.CreateTempSubdirectory("news").FullName;
	readonly List<string> lines = new List<string>();
	readonly Process process;

	public WebServices()
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
		foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "WebServices.dll"), Folder, "--urls", "http://127.0.0.1:0" })
			info.ArgumentList.Add(a);
		process = Process.Start(info);
		// The reader task appends under the same lock the test thread uses in Saw, Await and
		// Clear.
		Task.Run(() => { string l; while ((l = process.StandardOutput.ReadLine()) != null) lock (lines) lines.Add(l); });
		Assert.True(SpinWait.SpinUntil(() => Saw("Listening on "), 20000), "the replacement did not start");
		// The first line must be the listening line: its third space-separated word, with the
		// trailing comma removed, is the address.
		lock (lines) Environment.SetEnvironmentVariable("http_proxy", lines[0].Split(' ')[2].TrimEnd(','));
	}

	/// <summary>
	/// Drops earlier output so that later Saw and Await calls only match new lines.
	/// </summary>
	public void Clear() { lock (lines) lines.Clear(); }

	public bool Saw(string part) { lock (lines) return lines.Any(l => l.Contains(part)); }

	/// <summary>Runs frames until the replacement prints a line holding part; returns that line.</summary>
	public string Await(string part)
	{
		// Runs frames until the line appears and fails the test if it never does.
		Assert.True(Host.RunUntil(() => Saw(part)), "the replacement did not print " + part);
		// Returns the first matching line, which may be an old one unless Clear was called before.
		lock (lines) return lines.First(l => l.Contains(part));
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("http_proxy", null);
		// Passing true kills the process's whole tree.
		process.Kill(true);
		process.WaitForExit();
		Directory.Delete(Folder, true);
	}
}

public class WebTests : IClassFixture<WebServices>
{
	readonly WebServices web;

	public WebTests(WebServices web) { this.web = web; }

	[Fact]
	public void TheMenuShowsTheNewsLineAndItsButtonOpensTheLink()
	{
		// The file holds link;label with a backslash-n written as two characters; the label is
		// expected to show a real newline.
		File.WriteAllText(Path.Combine(web.Folder, "nettext-1.0.1.txt"), "http://studio.example/news;Hello\\nthere");
		Play.Start();
		Menu menu = (Menu)UnityEngine.Object.FindObjectOfType(typeof(Menu));
		Assert.True(Host.RunUntil(() => menu.netTextLabel.text == "Hello\nthere"));
		menu.SendMessage("NetTextButton");
		Assert.Contains("http://studio.example/news", Host.OpenedURLs);
	}

	[Fact]
	public void DownloadsCallBackFromUpdateWithTextBytesTextureOrTheError()
	{
		File.WriteAllText(Path.Combine(web.Folder, "a.txt"), "text");
		byte[] png = new byte[33];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 3, 0, 0, 0, 2 }.CopyTo(png, 0);
		File.WriteAllBytes(Path.Combine(web.Folder, "a.png"), png);
		Play.Fresh();
		NetConnection net = null;
		Host.Build(() => net = new GameObject("Net").AddComponent<NetConnection>());
		List<string> got = new List<string>();
		net.LoadURL("http://studio.example/a.txt", (ok, text, bytes, cb) => got.Add(ok + " " + text + " " + bytes.Length + " " + cb), "t");
		net.LoadTexture("http://studio.example/a.png", (ok, texture, cb) => got.Add(ok + " " + texture.width + "x" + texture.height + " " + cb), "p");
		net.LoadURL("http://studio.example/none.txt", (ok, text, bytes, cb) => got.Add(ok + " " + text + " " + cb), "e");
		// No frames run during this wait, and nothing may have called back, so the callbacks are
		// expected only from frame updates.
		Thread.Sleep(300);
		Assert.Empty(got);
		Assert.True(Host.RunUntil(() => got.Count == 3));
		// Sorted because completion order is not fixed. The missing file gives False with the 404
		// status text.
		Assert.Equal(new[] { "False 404 Not Found e", "True 3x2 p", "True text 4 t" }, got.OrderBy(s => s));
	}

	[Theory]
	[InlineData("http://a.example/;One\\nTwo", "One\nTwo")]
	[InlineData(null, "old")]
	[InlineData("", "old")]
	[InlineData("no semicolon", "old")]
	[InlineData("a;b;c", "old")]
	public void NetTextFoundTakesOnlyLinkSemicolonLabel(string text, string label)
	{
		Play.Fresh();
		Menu menu = Host.Prefab("Menu", typeof(Menu)).GetComponent<Menu>();
		menu.netTextLabel = Host.Prefab("Label", typeof(UILabel)).GetComponent<UILabel>();
		menu.netTextLabel.text = "old";
		// NetTextFound is non-public and is called through reflection with success true, the text,
		// null bytes and an empty callback value.
		typeof(Menu).GetMethod("NetTextFound", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { true, text, null, "" });
		Assert.Equal(label, menu.netTextLabel.text);
	}

	[Fact]
	public void StartUpAndQuittingSendTheirHitsAndStatLines()
	{
		web.Clear();
		Play.Start();
		string hit = web.Await("Start-Linux*");
		foreach (string part in new[] { "utmac=UA-XXXXXXXX-X", "utmhn=127.0.0.1", "utmp=StartScene", "utme=5(Start-Linux*Standard*1.0.1)(2)", "utmt=event" })
			Assert.Contains(part, hit);
		// The stat line carries the same Analytics.Username that the next test checks.
		web.Await("stat line version=1.0.1 user=" + Analytics.Username + " event=Start-Linux value=Standard number=2");
		Host.Quit();
		web.Await("event=Closing");
	}

	[Fact]
	public void TheUserNameGoesOutAsADigestOfAtMost31Characters()
	{
		Play.Start();
		// Substring(0, 31) requires the digest to be at least 31 characters long.
		Assert.Equal(Analytics.EncyrptString(Environment.UserName).Substring(0, 31), Analytics.Username);
		string digest = Analytics.EncyrptString("Robin Hood");
		// The digest must not contain the plain name, must be the same for the same input and must
		// differ when one character is added.
		Assert.DoesNotContain("Robin", digest);
		Assert.Equal(digest, Analytics.EncyrptString("Robin Hood"));
		Assert.NotEqual(digest, Analytics.EncyrptString("Robin Hoods"));
	}

	[Fact]
	public void NoHitIsSentBeforeADomainIsSet()
	{
		Play.Fresh();
		GoogleAnalyticsHelper.Settings("UA-1", "");
		GoogleAnalyticsHelper.LogPage("NoDomain");
		// An empty domain sends nothing. Once the domain is set, the next page goes out, and the
		// 300 ms wait after it gives any earlier hit time to show up.
		GoogleAnalyticsHelper.Settings("UA-1", "game.example");
		GoogleAnalyticsHelper.LogPage("WithDomain");
		web.Await("utmp=WithDomain");
		Thread.Sleep(300);
		Assert.False(web.Saw("utmp=NoDomain"));
	}

	[Fact]
	public void AHitCarriesTheUnixTimeWhateverTheCulture()
	{
		Play.Fresh();
		web.Clear();
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			// ar-SA formats dates with a non-Gregorian calendar by default; the culture is put
			// back in finally.
			CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
			GoogleAnalyticsHelper.Settings("UA-1", "game.example");
			GoogleAnalyticsHelper.LogPage("Timed");
		}
		finally { CultureInfo.CurrentCulture = culture; }
		// Takes the text after the URL-encoded __utma= and splits it on dots; the third field must
		// be the Unix time, within the last five seconds.
		string[] cookie = web.Await("utmp=Timed").Split("__utma%3D")[1].Split('.');
		Assert.InRange(long.Parse(cookie[2]), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
	}

	/// <summary>
	/// An empty label drops both the label and the (7) value. An empty category or action sends no
	/// event type and no utme.
	/// </summary>
	[Theory]
	[InlineData("Cat", "Act", "", "utme=5(Cat*Act)&")]
	[InlineData("Cat", "Act", "Lab", "utme=5(Cat*Act*Lab)(7)")]
	[InlineData("", "Act", "Lab", null)]
	[InlineData("Cat", "", "Lab", null)]
	public void EventParametersGoOnlyWithCategoryAndAction(string category, string action, string label, string utme)
	{
		Play.Fresh();
		web.Clear();
		GoogleAnalyticsHelper.Settings("UA-1", "game.example");
		GoogleAnalyticsHelper.LogEvent("Event", category, action, label, 7);
		// Appending & lets the first row check that nothing follows the event part.
		string hit = web.Await("utmp=Event") + "&";
		Assert.Equal(utme != null, hit.Contains("utmt=event"));
		if (utme != null) Assert.Contains(utme, hit);
		else Assert.DoesNotContain("utme=", hit);
	}
}
