// Small working replacement for the studio's web services (the news text, the stat log and, later,
// the server list) and the analytics tracking pixel. The game's fixed URLs reach it through the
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
		// The server list pages (addserver.php, updateserver.php, removeserver.php,
		// getserverlist.php) go here.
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
