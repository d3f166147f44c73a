// Stand-in for the game's promo server and push registration server: a small HTTP listener on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class Backend
{
	readonly HttpListener listener = new HttpListener();
	readonly List<Dictionary<string, string>> registrations = new List<Dictionary<string, string>>();
	static readonly byte[] placeholder = BlankPng(16, 16);

	public string Url { get; private set; }
	public List<Dictionary<string, string>> Registrations { get { lock (registrations) return new List<Dictionary<string, string>>(registrations); } }

	public static Backend Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Backend backend = new Backend { Url = "http://127.0.0.1:" + port };
		backend.listener.Prefixes.Add(backend.Url + "/");
		backend.listener.Start();
		Task.Run(backend.Serve);
		return backend;
	}

	public void Stop() { listener.Close(); }

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			try { Handle(context); }
			catch (Exception) { }
		}
	}

	void Handle(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		HttpListenerResponse response = context.Response;
		string path = request.Url.AbsolutePath, type = "application/json";
		byte[] body;
		if (path == "/games/init")
			body = Encoding.UTF8.GetBytes("{\"result\":{\"interstitial_freq \":\"3\",\"ingame_promo\":{\"image_url\":\"" + Url + "/promo.png\",\"click_url\":\"http://example.com/promo\"}}}");
		else if (path == "/promo.png")
		{
			body = placeholder;
			type = "image/png";
		}
		else if (path == "/android_devices/add")
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			StringBuilder line = new StringBuilder("[push] registered");
			foreach (string key in request.QueryString.AllKeys)
			{
				fields[key] = request.QueryString[key];
				line.Append(' ').Append(key).Append('=').Append(fields[key]);
			}
			lock (registrations) registrations.Add(fields);
			Console.WriteLine(line);
			body = Encoding.UTF8.GetBytes("{\"status\":\"ok\"}");
		}
		else
		{
			response.StatusCode = 404;
			body = Encoding.UTF8.GetBytes("{}");
		}
		response.ContentType = type;
		response.ContentLength64 = body.Length;
		response.OutputStream.Write(body, 0, body.Length);
		response.Close();
	}

	static byte[] BlankPng(int width, int height)
	{
		MemoryStream pixels = new MemoryStream();
		using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			for (int y = 0; y < height; y++)
			{
				z.WriteByte(0);
				for (int x = 0; x < width * 4; x++) z.WriteByte(255);
			}
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
		MemoryStream header = new MemoryStream();
		header.Write(BigEndian(width), 0, 4);
		header.Write(BigEndian(height), 0, 4);
		header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
		Chunk(png, "IHDR", header.ToArray());
		Chunk(png, "IDAT", pixels.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Chunk(Stream s, string type, byte[] data)
	{
		byte[] typed = new byte[data.Length + 4];
		Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
		data.CopyTo(typed, 4);
		uint crc = 0xFFFFFFFF;
		foreach (byte b in typed)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
		}
		s.Write(BigEndian(data.Length), 0, 4);
		s.Write(typed, 0, typed.Length);
		s.Write(BigEndian((int)~crc), 0, 4);
	}

	static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
}
