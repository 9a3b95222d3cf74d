// Stand-in for UnityHTTP's Request (namespace HTTP): real HTTP through HttpClient on a background task.
// Send starts it and returns at once; the caller polls isDone, progress, response and exception.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace HTTP
{
	public class Request
	{
		private static readonly HttpClient client = new HttpClient();

		private readonly HttpRequestMessage message;
		private readonly CancellationTokenSource cancel = new CancellationTokenSource();
		private volatile bool done;
		private long received;
		private long length = -1;

		public Response response { get; private set; }
		public Exception exception { get; private set; }

		public Request(string method, string uri)
		{
			message = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), uri);
		}

		public Request(string uri, byte[] bytes, Dictionary<string, string> headers)
		{
			message = new HttpRequestMessage(HttpMethod.Post, uri);
			message.Content = new ByteArrayContent(bytes);
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> header in headers)
				{
					if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
					{
						message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
			}
		}

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get
			{
				if (done)
				{
					return 1f;
				}
				long total = Interlocked.Read(ref length);
				return total > 0 ? (float)Interlocked.Read(ref received) / total : 0f;
			}
		}

		public void Send(Action<Request> requestDelegate)
		{
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage reply = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
					using (Stream stream = await reply.Content.ReadAsStreamAsync(cancel.Token))
					{
						Interlocked.Exchange(ref length, reply.Content.Headers.ContentLength ?? -1);
						MemoryStream body = new MemoryStream();
						byte[] buffer = new byte[8192];
						int n;
						while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
						{
							body.Write(buffer, 0, n);
							Interlocked.Add(ref received, n);
						}
						response = new Response((int)reply.StatusCode, body.ToArray());
					}
				}
				catch (Exception e)
				{
					exception = e;
				}
				done = true;
				if (requestDelegate != null)
				{
					requestDelegate(this);
				}
			});
		}

		public void Close()
		{
			cancel.Cancel();
		}
	}
}
