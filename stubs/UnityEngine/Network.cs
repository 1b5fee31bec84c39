// Stand-in for the engine's WWW (not the engine): a real HTTP GET, done at once with a short
// timeout, sent to the base in the setting UNITY_WWW_BASE (default http://127.0.0.1:8787) with
// the path of the address the game names; that address itself is never contacted.
using System;
using System.Net.Http;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };

		public string error { get; private set; }

		public WWW(string url)
		{
			string baseUrl = Environment.GetEnvironmentVariable("UNITY_WWW_BASE");
			if (string.IsNullOrEmpty(baseUrl)) baseUrl = "http://127.0.0.1:8787";
			try
			{
				Uri target = new Uri(new Uri(baseUrl), new Uri(url).PathAndQuery);
				using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, target)))
				{
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

	}
}
