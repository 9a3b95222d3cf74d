// Stand-in for Unity's UnityEngine API: WWW, real HTTP through HttpClient that does not block the frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task task;
		byte[] data = new byte[0];
		string err;
		public string url { get; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) req.Content = new ByteArrayContent(postData);
			foreach (var h in headers ?? new Dictionary<string, string>())
				if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
			task = Send(req);
		}

		async Task Send(HttpRequestMessage req)
		{
			try
			{
				using var resp = await client.SendAsync(req).ConfigureAwait(false);
				data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!resp.IsSuccessStatusCode) err = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
			}
			catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
		}

		public bool isDone => task.IsCompleted;
		/// <summary>
		/// Jumps straight from 0 to 1 here, whereas Unity reports partial download progress.
		/// </summary>
		public float progress => isDone ? 1f : 0f;
		public string error => isDone ? err : null;
		public byte[] bytes => isDone ? data : new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		/// <summary>
		/// Always a new blank 2x2 texture here, whereas Unity decodes the downloaded image.
		/// </summary>
		public Texture2D texture => new Texture2D(2, 2);
		public void Dispose() { }
	}
}
