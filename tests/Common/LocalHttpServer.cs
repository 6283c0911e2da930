/*
 * Serves registered bodies over loopback HTTP: a background thread answers each request with the
 * type and bytes Serve stored for its path, or 404; Serve and the loop share that table under a
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests.Common
{
	/// <summary>A small HTTP server on 127.0.0.1 serving fixed bodies by path, for the tests.</summary>
	public sealed class LocalHttpServer : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly Dictionary<string, Tuple<string, byte[]>> bodies = new Dictionary<string, Tuple<string, byte[]>>();
		public int Port { get; private set; }

		public LocalHttpServer()
		{
			// Binding port 0 makes the system pick a free port, which is read back and released
			// for the listener.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
			listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
		}

		public string Url(string path) { return "http://127.0.0.1:" + Port + path; }

		public void Serve(string path, string contentType, byte[] body)
		{
			lock (bodies) bodies[path] = Tuple.Create(contentType, body);
		}

		private void Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				// GetContext throws once Dispose stops the listener, which ends this thread.
				try { ctx = listener.GetContext(); } catch { return; }
				Tuple<string, byte[]> b;
				// Only the path is matched, so a query string does not change the body served.
				lock (bodies) bodies.TryGetValue(ctx.Request.Url.AbsolutePath, out b);
				try
				{
					if (b == null) { ctx.Response.StatusCode = 404; }
					else
					{
						ctx.Response.ContentType = b.Item1;
						ctx.Response.ContentLength64 = b.Item2.Length;
						ctx.Response.OutputStream.Write(b.Item2, 0, b.Item2.Length);
					}
					ctx.Response.Close();
				}
				catch { }
			}
		}

		public void Dispose() { try { listener.Stop(); listener.Close(); } catch { } }
	}
}
