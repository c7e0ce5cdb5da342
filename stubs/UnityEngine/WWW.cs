// Part of the stand-in for the Unity engine (UnityEngine): WWW, a real HTTP request (GET, or POST
// of the given bytes), done synchronously when the WWW is made (simulated time does not run
// during it; 10 s timeout). error is null on success, else the connection failure or the HTTP
// status line (status >= 400, the body still in text/bytes).
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly byte[] m_bytes = new byte[0];
		Texture2D m_texture;

		public string url { get; }
		public string error { get; }
		public bool isDone { get { return true; } }
		public byte[] bytes { get { return m_bytes; } }
		public string text { get { string s = Encoding.UTF8.GetString(m_bytes); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				// The device's simulated clock, so that a local stand-in server can keep its time in step.
				req.Headers.TryAddWithoutValidation("X-Device-Time", Time.realtimeSinceStartup.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
				using (HttpResponseMessage res = s_http.Send(req))
				{
					m_bytes = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if ((int)res.StatusCode >= 400) error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e is TaskCanceledException ? "Request timeout" : e.InnerException?.Message ?? e.Message;
			}
		}

		/// <summary>A placeholder with the image's size when the bytes are a PNG/JPEG (else 8x8).</summary>
		public Texture2D texture
		{
			get
			{
				if (m_texture == null) { m_texture = new Texture2D(2, 2); m_texture.LoadImage(m_bytes); }
				return m_texture;
			}
		}
		public void Dispose() { }

		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}
}
