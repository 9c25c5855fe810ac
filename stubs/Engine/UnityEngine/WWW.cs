// Stands in for UnityEngine.WWW and WWWForm: real HTTP through one shared HttpClient (GET, or a form-url-encoded
// POST), polled with isDone. An unreachable address fails quickly with error set. The frame loop waits at the start
// of each frame for the requests begun before it, so a request is done one frame after it began.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(3) })
		{
			Timeout = TimeSpan.FromSeconds(30)
		};
		static readonly List<WWW> pending = new List<WWW>();

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task task;
		byte[] data = new byte[0];
		string m_error;
		Texture2D m_texture;

		public WWW(string url)
		{
			task = fetch(url, null);
			pending.Add(this);
		}

		public WWW(string url, WWWForm form)
		{
			task = fetch(url, form.content());
			pending.Add(this);
		}

		async Task fetch(string url, HttpContent content)
		{
			try
			{
				using (HttpRequestMessage request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, url))
				{
					request.Content = content;
					using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false))
					{
						data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						if (!response.IsSuccessStatusCode)
							m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_error = e is OperationCanceledException ? "Request timeout" : e.Message;
			}
		}

		public bool isDone
		{
			get { return task.IsCompleted; }
		}

		public string error
		{
			get { return isDone ? m_error : null; }
		}

		public string text
		{
			get { return isDone ? Encoding.UTF8.GetString(data) : ""; }
		}

		// the image's size read from a PNG header; the pixels are not decoded (blank), nor anything else (8x8)
		public Texture2D texture
		{
			get
			{
				if (m_texture == null && isDone)
				{
					int w = 8, h = 8;
					if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
					{
						w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
						h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
					}
					m_texture = new Texture2D(w, h, TextureFormat.RGB24, false);
				}
				return m_texture;
			}
		}

		public void Dispose()
		{
			cancel.Cancel();
		}

		// at the start of a frame: the requests begun before it are done
		internal static void waitPending()
		{
			// fetch catches its own failures
			foreach (WWW w in pending.ToArray())
				w.task.Wait();
			pending.Clear();
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		internal HttpContent content()
		{
			return new FormUrlEncodedContent(fields);
		}
	}
}
