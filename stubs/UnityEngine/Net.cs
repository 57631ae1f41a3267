// Stand-in for the Unity engine: WWW and WWWForm, real HTTP through HttpClient.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public sealed partial class WWWForm
	{
		/// <summary>
		/// Builds request bodies and sends WWW requests through one shared HttpClient. WWWForm
		/// gives either a URL-encoded body or a multipart body, plus the matching Content-Type
		/// header. WWW sends the request in the background and shows its results only once isDone
		/// is true.
		/// </summary>
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		readonly List<Tuple<string, byte[], string, string>> m_Files = new List<Tuple<string, byte[], string, string>>();
		readonly string m_Boundary = "----UnityBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { m_Files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream")); }
		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_Files.Count > 0 ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}
		public byte[] data
		{
			get
			{
				if (m_Files.Count == 0) return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value))));
				MemoryStream s = new MemoryStream();
				Action<string> w = t => { byte[] b = Encoding.UTF8.GetBytes(t); s.Write(b, 0, b.Length); };
				foreach (KeyValuePair<string, string> f in m_Fields)
					w("--" + m_Boundary + "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\nContent-disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
				foreach (Tuple<string, byte[], string, string> f in m_Files)
				{
					w("--" + m_Boundary + "\r\nContent-disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
					s.Write(f.Item2, 0, f.Item2.Length);
					w("\r\n");
				}
				w("--" + m_Boundary + "--\r\n");
				return s.ToArray();
			}
		}
	}

	public sealed partial class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false, UseProxy = false, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(100) };
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		Texture2D m_Texture;
		public readonly string url;

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, headers == null ? null : headers.Cast<DictionaryEntry>().ToDictionary(e => e.Key.ToString(), e => e.Value == null ? "" : e.Value.ToString())) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			HttpRequestMessage req;
			try
			{
				req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				string type = postData != null ? "application/x-www-form-urlencoded" : null;
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) type = h.Value;
						else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				if (type != null && req.Content != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", type);
			}
			catch (Exception e) { m_Error = e.Message; m_Done = true; return; }
			Send(req);
		}
		async void Send(HttpRequestMessage req)
		{
			try
			{
				using (HttpResponseMessage res = await s_Client.SendAsync(req, m_Cancel.Token).ConfigureAwait(false))
				{
					byte[] body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					Dictionary<string, string> h = new Dictionary<string, string>();
					h["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> p in res.Headers.Concat(res.Content.Headers)) h[p.Key.ToUpperInvariant()] = string.Join(", ", p.Value);
					m_Headers = h;
					m_Bytes = body;
					if (!res.IsSuccessStatusCode) m_Error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { m_Error = e is OperationCanceledException ? "Request timeout" : e.InnerException != null ? e.InnerException.Message : e.Message; }
			finally { m_Done = true; }
		}

		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// While a request runs, progress stays at 0.5 in this stub and jumps to 1 when the request
		/// is done. Unity reports the actual fraction downloaded.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0.5f; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public string text
		{
			get
			{
				if (!m_Done) return "";
				string s = Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public Dictionary<string, string> responseHeaders { get { return m_Done ? m_Headers : new Dictionary<string, string>(); } }
		/// <summary>
		/// This stub always gives a blank 2x2 texture, whatever bytes were downloaded. Unity
		/// decodes the response as an image.
		/// </summary>
		public Texture2D texture { get { return m_Texture ?? (m_Texture = new Texture2D(2, 2)); } }
		public void Dispose() { if (!m_Done) m_Cancel.Cancel(); }

		public static string EscapeURL(string s)
		{
			if (s == null) return null;
			StringBuilder b = new StringBuilder();
			foreach (byte c in Encoding.UTF8.GetBytes(s))
			{
				if (c == ' ') b.Append('+');
				else if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z' || c >= '0' && c <= '9' || c == '-' || c == '_' || c == '.' || c == '*') b.Append((char)c);
				else b.Append('%').Append(c.ToString("x2"));
			}
			return b.ToString();
		}
		public static string UnEscapeURL(string s) { return s == null ? null : WebUtility.UrlDecode(s); }
	}
}
