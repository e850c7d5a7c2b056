// Stands in for the Unity engine: WWW and WWWForm over System.Net.Http (real requests; isDone polls the task); file:// URLs read the file, or the asset bundle that the host put there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { AutomaticDecompression = System.Net.DecompressionMethods.None, UseCookies = false });
		static readonly List<WWW> inFlight = new List<WWW>();

		readonly Task task;
		byte[] body = new byte[0];
		string errorText;
		Dictionary<string, string> headers = new Dictionary<string, string>();
		AssetBundle bundle;

		public string url { get; private set; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			lock (inFlight) inFlight.Add(this);
			task = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Task.Run(() => ReadFile(new Uri(url).LocalPath)) : Task.Run(() => Send(url, postData, headers));
		}

		void ReadFile(string path)
		{
			try
			{
				// For a path that has a registered bundle the body stays empty, where Unity would
				// hold the file's bytes.
				if (AssetBundle.Find(path) == null) body = File.ReadAllBytes(path);
			}
			catch (Exception e)
			{
				errorText = e.Message;
			}
			finally
			{
				lock (inFlight) inFlight.Remove(this);
			}
		}

		async Task Send(string url, byte[] postData, Dictionary<string, string> requestHeaders)
		{
			try
			{
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (requestHeaders != null)
					foreach (var kv in requestHeaders)
					{
						if (req.Content != null && kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
						{
							req.Content.Headers.Remove(kv.Key);
							req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
						}
						else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
				using (var resp = await client.SendAsync(req).ConfigureAwait(false))
				{
					var bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					var h = new Dictionary<string, string>();
					h["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
					foreach (var kv in resp.Headers.Concat(resp.Content.Headers))
						h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					headers = h;
					body = bytes;
					if (!resp.IsSuccessStatusCode) errorText = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				errorText = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally
			{
				lock (inFlight) inFlight.Remove(this);
			}
		}

		// Paces the frame loop with real time while a request is out, so that frames are not spent before it can answer.
		internal static void WaitForInFlight(float seconds)
		{
			Task[] tasks;
			lock (inFlight) tasks = inFlight.Select(w => w.task).ToArray();
			if (tasks.Length > 0) Task.WaitAny(tasks, (int)(seconds * 1000f));
		}

		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// Jumps from 0 to 1 when the task completes; Unity's progress rises as the download
		/// proceeds.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? errorText : null; } }
		public byte[] bytes { get { return isDone ? body : new byte[0]; } }
		public string text
		{
			get
			{
				var b = bytes;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}
		public string data { get { return text; } }
		public Dictionary<string, string> responseHeaders { get { return isDone ? headers : new Dictionary<string, string>(); } }
		/// <summary>
		/// A blank 2 by 2 texture on every call, whatever was downloaded; Unity decodes the
		/// received image into the texture.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2); } }
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || errorText != null) return null;
				// The main asset comes only from a bundle the host registered under a file URL's
				// path; downloaded bytes are never read as a bundle, as Unity would load them.
				return bundle ?? (bundle = new AssetBundle { name = url, mainAsset = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? AssetBundle.Find(new Uri(url).LocalPath) : null });
			}
		}
		/// <summary>
		/// Does nothing, so a pending request runs on; Unity's Dispose aborts it.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			var sb = new StringBuilder();
			foreach (var b in e.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(((int)b).ToString("x2"));
			}
			return sb.ToString();
		}
		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();
		readonly List<string> fileNames = new List<string>();
		readonly List<string> types = new List<string>();
		bool containsFiles;
		readonly string boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e)
		{
			fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? "")));
			fileNames.Add(null);
			types.Add("text/plain; charset=\"utf-8\"");
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			containsFiles = true;
			fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
			fileNames.Add(fileName);
			types.Add(mimeType);
		}

		public Dictionary<string, string> headers
		{
			get
			{
				var h = new Dictionary<string, string>();
				h["Content-Type"] = containsFiles ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				if (!containsFiles)
				{
					var s = string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.Value))));
					return Encoding.UTF8.GetBytes(s);
				}
				var ms = new System.IO.MemoryStream();
				for (int i = 0; i < fields.Count; i++)
				{
					var head = "--" + boundary + "\r\nContent-Type: " + types[i] + "\r\nContent-disposition: form-data; name=\"" + fields[i].Key + "\"" + (fileNames[i] != null ? "; filename=\"" + fileNames[i] + "\"" : "") + "\r\n\r\n";
					var hb = Encoding.UTF8.GetBytes(head);
					ms.Write(hb, 0, hb.Length);
					ms.Write(fields[i].Value, 0, fields[i].Value.Length);
					ms.Write(new byte[] { 13, 10 }, 0, 2);
				}
				var end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
				ms.Write(end, 0, end.Length);
				return ms.ToArray();
			}
		}
	}
}
