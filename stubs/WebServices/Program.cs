// Small working replacement for the studio's web services (the news text, the stat log and the
// server list) and the analytics tracking pixel. The game's fixed URLs reach it through the
// standard http_proxy setting pointed at it. It routes by the page name at the end of the path,
// keeps its data in memory and prints each request it handles.
// Usage: WebServices <news folder> [--urls http://127.0.0.1:5080]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

string urls = "http://127.0.0.1:5080", folder = ".";
for (int i = 0; i < args.Length; i++)
{
	if (args[i] == "--urls" && i + 1 < args.Length) urls = args[++i];
	else folder = args[i];
}

List<string> statLines = new List<string>(), hits = new List<string>();
Dictionary<string, string[]> servers = new Dictionary<string, string[]>();
string[] fields = { "id", "name", "ip", "mode", "map", "players", "maxplayers", "time" };
uint lastID = 0;
byte[] pixel = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7");

WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
builder.Logging.ClearProviders();
builder.WebHost.UseUrls(urls);
WebApplication app = builder.Build();

app.Run(async context =>
{
	HttpRequest request = context.Request;
	string page = request.Path.Value.Split('/').Last();
	string said;
	switch (page)
	{
		case "addstat.php":
			// The stat log keeps each line: the query's values in order.
			string line = string.Join(" ", request.Query.Select(q => q.Key + "=" + q.Value));
			lock (statLines) statLines.Add(line);
			said = "stat line " + line;
			await context.Response.WriteAsync("OK");
			break;
		case "__utm.gif":
			lock (hits) hits.Add(request.QueryString.Value);
			said = "hit " + request.QueryString.Value;
			context.Response.ContentType = "image/gif";
			await context.Response.Body.WriteAsync(pixel);
			break;
		case "addserver.php":
		case "updateserver.php":
		case "removeserver.php":
			// A server is known by the address its request comes from: an add makes or refreshes its
			// entry (keeping its id), an update refreshes it, a remove drops it.
			string address = context.Connection.RemoteIpAddress.MapToIPv4().ToString();
			lock (servers)
			{
				servers.TryGetValue(address, out string[] entry);
				if (page == "removeserver.php" || (entry == null && page == "updateserver.php"))
				{
					said = servers.Remove(address) ? "removed " + address : "no server at " + address;
					context.Response.StatusCode = page == "removeserver.php" ? 200 : 404;
					break;
				}
				entry ??= servers[address] = new[] { (++lastID).ToString(), "", address, "", "", "", "", "" };
				// The entry's line: id|name|ip|mode|map|players|maxplayers|time updated, texts URL-escaped.
				foreach (var q in request.Query)
					if (Array.IndexOf(fields, q.Key) is int at and (1 or 3 or 4 or 5 or 6)) entry[at] = Uri.EscapeDataString(q.Value);
				entry[7] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
				said = (page == "addserver.php" ? "added " : "updated ") + string.Join("|", entry);
			}
			await context.Response.WriteAsync("OK");
			break;
		case "getserverlist.php":
			// The first line is the service's time in seconds, then one line per server.
			string list;
			lock (servers) list = string.Join("<br>", servers.Values.Select(e => string.Join("|", e)).Prepend(DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString()));
			said = "server list " + list;
			await context.Response.WriteAsync(list);
			break;
		default:
			// The news text: the file of the folder named by the last path segment.
			string file = Path.Combine(folder, page);
			if (page.Length == 0 || page.StartsWith(".") || !File.Exists(file))
			{
				context.Response.StatusCode = 404;
				said = "not found";
				break;
			}
			byte[] body = File.ReadAllBytes(file);
			said = "file " + body.Length + " bytes";
			await context.Response.Body.WriteAsync(body);
			break;
	}
	Console.WriteLine(request.Method + " " + request.Host + request.Path + ": " + said);
});

app.Start();
Console.WriteLine("Listening on " + string.Join(" ", app.Urls) + ", news from " + Path.GetFullPath(folder));
app.WaitForShutdown();
