using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Sends the game's server requests one at a time, in the order they were queued, over WWW. A
/// request may be signed with OAuth 1.0a (HMAC-SHA1) in its Authorization header.
/// </summary>
public class NetworkQueue : Singleton<NetworkQueue>
{
	public class Request
	{
		public string url;
		public string method;
		public string body;
		public Dictionary<string, string> headers = new Dictionary<string, string>();
		public Action<Response> callback;
		public bool trace;
		public bool useOAuth;
		public string oauthKey;
		public string oauthKeySecret;
		public string oauthToken;
		public string oauthTokenSecret;
		public string serverPublicKey;
		/// <summary>
		/// Seconds in flight before the loading spinner shows; float.MaxValue never shows it.
		/// </summary>
		public float showLoadingPopupDelay = float.MaxValue;
		public Response response;

		public Request(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public void Callback(Action<Response> cb)
		{
			callback = cb;
		}

		public void OAuth(string key, string secret, string token, string tokenSecret)
		{
			useOAuth = true;
			oauthKey = key;
			oauthKeySecret = secret;
			oauthToken = token;
			oauthTokenSecret = tokenSecret;
		}

		/// <summary>
		/// Keeps the server's key; plain HTTP to the local server has no certificate to check.
		/// </summary>
		public void VerifyServerCert(string key)
		{
			serverPublicKey = key;
		}

		/// <summary>
		/// Forgets the last answer so the request can be sent again (headers, its id too, stay).
		/// </summary>
		public void ResetState()
		{
			response = null;
		}
	}

	public class Response
	{
		public Request request;
		public string error;
		public string bodyString;
		public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	}

	private Queue<Request> queue = new Queue<Request>();
	private bool running;

	public void Enqueue(Request request)
	{
		queue.Enqueue(request);
		if (!running)
		{
			running = true;
			StartCoroutine(Run());
		}
	}

	private IEnumerator Run()
	{
		while (queue.Count > 0)
		{
			Request request = queue.Dequeue();
			int spinnerId = -1;
			if (request.showLoadingPopupDelay < float.MaxValue)
			{
				spinnerId = LoadingSpinnerManager.ShowLoadingSpinner(request.showLoadingPopupDelay);
			}
			if (request.trace)
			{
				Debug.Log("NetworkQueue: " + request.method + " " + request.url + " " + request.body);
			}
			WWW www = null;
			string failure = null;
			try
			{
				if (request.useOAuth)
				{
					request.headers["Authorization"] = OAuthHeader(request);
				}
				byte[] body = string.IsNullOrEmpty(request.body) ? null : Encoding.UTF8.GetBytes(request.body);
				www = new WWW(request.url, request.method, body, request.headers);
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			if (www != null)
			{
				yield return www;
			}
			if (spinnerId > 0)
			{
				LoadingSpinnerManager.ClearLoadingSpinner(spinnerId);
			}

			Response response = new Response();
			response.request = request;
			response.error = www != null ? www.error : failure;
			if (www != null)
			{
				response.bodyString = www.text;
				foreach (KeyValuePair<string, string> h in www.responseHeaders)
				{
					response.headers[h.Key] = h.Value;
				}
			}
			request.response = response;
			if (request.trace)
			{
				Debug.Log("NetworkQueue: " + request.url + " -> " + (response.error != null ? response.error + " " : "") + response.bodyString);
			}
			if (request.callback != null)
			{
				try
				{
					request.callback(response);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
		running = false;
	}

	/// <summary>
	/// OAuth 1.0a: HMAC-SHA1 over the method, the URL without query and the sorted parameters
	/// (oauth_*, the query's and a form body's), keyed by the consumer and token secrets.
	/// </summary>
	private static string OAuthHeader(Request request)
	{
		SortedDictionary<string, string> oauth = new SortedDictionary<string, string>(StringComparer.Ordinal);
		oauth["oauth_consumer_key"] = request.oauthKey;
		oauth["oauth_nonce"] = Guid.NewGuid().ToString("N");
		oauth["oauth_signature_method"] = "HMAC-SHA1";
		oauth["oauth_timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
		oauth["oauth_version"] = "1.0";
		if (!string.IsNullOrEmpty(request.oauthToken))
		{
			oauth["oauth_token"] = request.oauthToken;
		}

		Uri uri = new Uri(request.url);
		List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
		foreach (KeyValuePair<string, string> p in oauth)
		{
			pairs.Add(new KeyValuePair<string, string>(Encode(p.Key), Encode(p.Value)));
		}
		AddFormPairs(uri.Query.TrimStart('?'), pairs);
		AddFormPairs(request.body, pairs);
		pairs.Sort(delegate(KeyValuePair<string, string> a, KeyValuePair<string, string> b)
		{
			int byName = string.CompareOrdinal(a.Key, b.Key);
			return byName != 0 ? byName : string.CompareOrdinal(a.Value, b.Value);
		});
		List<string> joined = new List<string>();
		foreach (KeyValuePair<string, string> p in pairs)
		{
			joined.Add(p.Key + "=" + p.Value);
		}

		string baseString = request.method.ToUpperInvariant() + "&" + Encode(uri.GetLeftPart(UriPartial.Path)) + "&" + Encode(string.Join("&", joined.ToArray()));
		byte[] signingKey = Encoding.UTF8.GetBytes(Encode(request.oauthKeySecret) + "&" + Encode(request.oauthTokenSecret));
		using (HMACSHA1 hmac = new HMACSHA1(signingKey))
		{
			oauth["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(baseString)));
		}

		List<string> fields = new List<string>();
		foreach (KeyValuePair<string, string> p in oauth)
		{
			fields.Add(Encode(p.Key) + "=\"" + Encode(p.Value) + "\"");
		}
		return "OAuth " + string.Join(", ", fields.ToArray());
	}

	/// <summary>
	/// Adds name=value pairs of form-encoded text, decoded and encoded again the OAuth way.
	/// </summary>
	private static void AddFormPairs(string form, List<KeyValuePair<string, string>> pairs)
	{
		if (string.IsNullOrEmpty(form))
		{
			return;
		}
		foreach (string part in form.Split('&'))
		{
			if (part.Length == 0)
			{
				continue;
			}
			int eq = part.IndexOf('=');
			string name = eq < 0 ? part : part.Substring(0, eq);
			string value = eq < 0 ? string.Empty : part.Substring(eq + 1);
			pairs.Add(new KeyValuePair<string, string>(Encode(Decode(name)), Encode(Decode(value))));
		}
	}

	private static string Decode(string s)
	{
		return Uri.UnescapeDataString(s.Replace('+', ' '));
	}

	/// <summary>
	/// RFC 3986 percent-encoding: all but letters, digits and -._~
	/// </summary>
	private static string Encode(string s)
	{
		return Uri.EscapeDataString(s == null ? string.Empty : s);
	}
}
