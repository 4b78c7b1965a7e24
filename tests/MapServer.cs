/*
 * Serves a fixed set of named texts over HTTP on a loopback port and counts every request by the
 * last segment of its path. An unknown name gets a 404 with an empty body. The address, ending in
 * /~mapserver, stays in the MAP_SERVER environment variable until Dispose clears it and closes the
 * listener; the loop's next wait then throws, which ends the serving task.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// A map server on 127.0.0.1 for CachingLoad: serves files by name and counts the requests.
/// </summary>
public sealed class MapServer : IDisposable {
	private readonly HttpListener listener = new HttpListener();
	public readonly string domain;
	public readonly ConcurrentDictionary<string, int> requests = new ConcurrentDictionary<string, int>();

	public MapServer(Dictionary<string, string> files) {
		// Port 0 makes the system pick a free port; the probe is stopped so the listener can take
		// it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		domain = "http://127.0.0.1:" + port + "/~mapserver";
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(async () => {
			while (true) {
				HttpListenerContext context;
				try {
					context = await listener.GetContextAsync();
				} catch (Exception) {
					return;
				}
				string name = context.Request.Url.Segments[context.Request.Url.Segments.Length - 1];
				requests.AddOrUpdate(name, 1, (key, n) => n + 1);
				string body;
				context.Response.StatusCode = files.TryGetValue(name, out body) ? 200 : 404;
				byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		});
		Environment.SetEnvironmentVariable("MAP_SERVER", domain);
	}

	public int Count(string name) {
		int n;
		return requests.TryGetValue(name, out n) ? n : 0;
	}

	public void Dispose() {
		Environment.SetEnvironmentVariable("MAP_SERVER", null);
		listener.Close();
	}
}
