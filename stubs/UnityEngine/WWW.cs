// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm, real HTTP through HttpClient on a background task.
// Only loopback hosts (and file:// URLs) are reached; any other host answers with an error, no network is used.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = CreateClient();
		static readonly List<Task> inFlight = new List<Task>();

		readonly string requestUrl;
		volatile bool finished;
		string err;
		byte[] body = new byte[0];
		Dictionary<string, string> received = new Dictionary<string, string>();
		Texture2D tex;

		static HttpClient CreateClient()
		{
			HttpClientHandler handler = new HttpClientHandler();
			handler.UseCookies = false;
			HttpClient c = new HttpClient(handler);
			c.Timeout = TimeSpan.FromSeconds(60);
			return c;
		}

		public WWW(string url) : this(url, "GET", null, null)
		{
		}

		public WWW(string url, byte[] postData) : this(url, "POST", postData, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, "POST", form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData == null ? "GET" : "POST", postData, headers)
		{
		}

		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData == null ? "GET" : "POST", postData, ToDictionary(headers))
		{
		}

		// not Unity's: a request with any method (the game's server API also uses PUT, and GET with a body)
		public WWW(string url, string method, byte[] body, Dictionary<string, string> headers)
		{
			requestUrl = url;
			string target = EngineLoop.MapUrl != null ? EngineLoop.MapUrl(url) : url;
			Dictionary<string, string> h = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
			Task task = Task.Run(delegate { Run(target, method, body, h); });
			lock (inFlight)
			{
				inFlight.Add(task);
			}
		}

		// frames do not follow the wall clock, so a frame first lets the requests already sent finish (up to a minute):
		// a request made in one frame is done in the next
		internal static void AwaitRequests()
		{
			Task[] tasks;
			lock (inFlight)
			{
				tasks = inFlight.ToArray();
				inFlight.Clear();
			}
			if (tasks.Length > 0)
			{
				Task.WaitAll(tasks, TimeSpan.FromSeconds(70));
			}
		}

		static Dictionary<string, string> ToDictionary(Hashtable table)
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			if (table != null)
			{
				foreach (DictionaryEntry e in table)
				{
					d[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
				}
			}
			return d;
		}

		static bool IsLoopback(Uri uri)
		{
			IPAddress ip;
			return uri.IsLoopback || (IPAddress.TryParse(uri.Host.Trim('[', ']'), out ip) && IPAddress.IsLoopback(ip));
		}

		void Run(string target, string method, byte[] data, Dictionary<string, string> headers)
		{
			try
			{
				Uri uri = new Uri(target);
				if (uri.IsFile)
				{
					body = File.ReadAllBytes(uri.LocalPath);
				}
				else if (!IsLoopback(uri))
				{
					err = "Couldn't resolve host '" + uri.Host + "' (the stand-in reaches loopback addresses only)";
				}
				else
				{
					Send(uri, method, data, headers);
				}
			}
			catch (Exception e)
			{
				Exception inner = e;
				while (inner.InnerException != null)
				{
					inner = inner.InnerException;
				}
				err = inner.Message;
			}
			finished = true;
		}

		void Send(Uri uri, string method, byte[] data, Dictionary<string, string> headers)
		{
			HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), uri);
			if (data != null)
			{
				request.Content = new ByteArrayContent(data);
			}
			bool hasType = false;
			foreach (KeyValuePair<string, string> kv in headers)
			{
				if (request.Headers.TryAddWithoutValidation(kv.Key, kv.Value))
				{
					continue;
				}
				if (request.Content == null)
				{
					request.Content = new ByteArrayContent(new byte[0]);
				}
				request.Content.Headers.Remove(kv.Key);
				request.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
				hasType |= string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase);
			}
			if (data != null && !hasType)
			{
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			using (HttpResponseMessage response = client.Send(request))
			{
				body = response.Content.ReadAsByteArrayAsync().Result;
				int code = (int)response.StatusCode;
				received["STATUS"] = "HTTP/" + response.Version + " " + code + " " + response.ReasonPhrase;
				AddHeaders(response.Headers);
				AddHeaders(response.Content.Headers);
				if (code < 200 || code > 299)
				{
					err = code + " " + response.ReasonPhrase;
				}
			}
		}

		void AddHeaders(System.Net.Http.Headers.HttpHeaders headers)
		{
			foreach (KeyValuePair<string, IEnumerable<string>> h in headers)
			{
				received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
			}
		}

		public string url { get { return requestUrl; } }
		public bool isDone { get { return finished; } }
		/// <summary>
		/// Gives only 0 before the request finishes and 1 after, for upload too, unlike Unity,
		/// which reports the fraction transferred so far.
		/// </summary>
		public float progress { get { return finished ? 1f : 0f; } }
		public float uploadProgress { get { return finished ? 1f : 0f; } }
		public string error { get { return finished ? err : null; } }
		public byte[] bytes { get { return finished ? body : new byte[0]; } }
		public Dictionary<string, string> responseHeaders { get { return finished ? received : new Dictionary<string, string>(); } }

		public string text
		{
			get
			{
				if (!finished)
				{
					return "";
				}
				string s = Encoding.UTF8.GetString(body);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public Texture2D texture
		{
			get
			{
				// Builds the texture once and keeps it, unlike Unity, which makes a new texture on
				// each read; a read before the request finishes leaves it a blank 2x2 texture for
				// good.
				if (tex == null)
				{
					tex = new Texture2D(2, 2);
					if (finished)
					{
						tex.LoadImage(body);
					}
				}
				return tex;
			}
		}

		/// <summary>
		/// Does nothing in this stub, so the request runs on to its end; Unity's Dispose aborts a
		/// download that is still running.
		/// </summary>
		public void Dispose()
		{
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		public static string UnEscapeURL(string s)
		{
			return WebUtility.UrlDecode(s);
		}
	}

	public class WWWForm
	{
		StringBuilder fields = new StringBuilder();
		Dictionary<string, string> formHeaders = new Dictionary<string, string>();

		public WWWForm()
		{
			formHeaders["Content-Type"] = "application/x-www-form-urlencoded";
		}

		public void AddField(string fieldName, string value)
		{
			if (fields.Length > 0)
			{
				fields.Append('&');
			}
			fields.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public Dictionary<string, string> headers { get { return formHeaders; } }
		public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }
	}
}
