// Stand-in for the app's version server: on 127.0.0.1, GET /server/version-control.php answers
// {"VersionCode": N}. Started as: dotnet run --project stubs/VersionServer -- PORT N
using System.Net;
using System.Text;

public static class VersionServer
{
	public static void Main(string[] args)
	{
		using var listener = Start(int.Parse(args[0]), int.Parse(args[1]));
		Console.WriteLine($"VersionCode {args[1]} at http://127.0.0.1:{args[0]}/server/version-control.php");
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener Start(int port, int versionCode)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add($"http://127.0.0.1:{port}/server/");
		listener.Start();
		Task.Run(async () =>
		{
			while (listener.IsListening)
			{
				var context = await listener.GetContextAsync();
				if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == "/server/version-control.php")
				{
					var body = Encoding.UTF8.GetBytes($"{{\"VersionCode\": {versionCode}}}");
					context.Response.ContentType = "application/json";
					await context.Response.OutputStream.WriteAsync(body);
				}
				else
					context.Response.StatusCode = 404;
				context.Response.Close();
			}
		});
		return listener;
	}
}
