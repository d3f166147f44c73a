// Stand-in for UnityEngine.WWW: a real HTTP GET or POST run in the background; the WWW_HOST setting redirects every request.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		string err;
		byte[] data;
		Texture2D tex;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, byte[] postData)
		{
			string target = Redirect(url);
			Task.Run(() => Fetch(target, postData));
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get
			{
				if (tex == null || !done)
				{
					tex = new Texture2D(8, 8);
					tex.LoadImage(bytes);
				}
				return tex;
			}
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		/// <summary>
		/// Swaps the scheme and host of every URL for the WWW_HOST value, with its trailing slashes
		/// trimmed, and keeps everything from the first slash, question mark or hash after the
		/// host. Unity itself sends each request to the URL as given.
		/// </summary>
		static string Redirect(string url)
		{
			string host = Environment.GetEnvironmentVariable("WWW_HOST");
			if (string.IsNullOrEmpty(host)) return url;
			int scheme = url.IndexOf("://", StringComparison.Ordinal);
			int path = url.IndexOfAny(new[] { '/', '?', '#' }, scheme < 0 ? 0 : scheme + 3);
			return host.TrimEnd('/') + (path < 0 ? "" : url.Substring(path));
		}

		async Task Fetch(string url, byte[] postData)
		{
			try
			{
				HttpResponseMessage response;
				if (postData == null) response = await client.GetAsync(url);
				else
				{
					ByteArrayContent body = new ByteArrayContent(postData);
					body.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
					response = await client.PostAsync(url, body);
				}
				data = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { err = e.Message; }
			done = true;
		}
	}
}
