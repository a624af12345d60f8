// Stands in for UnityEngine.Networking.UnityWebRequest and DownloadHandlerBuffer: a real HTTP POST of a form, sent in the background, whose answer text a coroutine reads once done.
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
		private readonly string _url;
		private readonly WWWForm _form;
		private Task<HttpResult> _sending;

		private UnityWebRequest(string url, WWWForm form)
		{
			_url = url;
			_form = form;
		}

		public DownloadHandlerBuffer downloadHandler { get; set; }

		/// <summary>
		/// A network failure or an HTTP error status, once the request is done; else null.
		/// </summary>
		public string error
		{
			get { return _sending != null && _sending.IsCompleted ? _sending.Result.error : null; }
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest(uri, formData);
		}

		public AsyncOperation Send()
		{
			FormUrlEncodedContent body = new FormUrlEncodedContent(_form == null ? new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>() : _form.fields);
			_sending = Http.Send(_url, body).ContinueWith(t =>
			{
				if (downloadHandler != null)
				{
					downloadHandler.data = t.Result.bytes;
				}
				return t.Result;
			});
			return new AsyncOperation(_sending);
		}
	}

	public sealed class DownloadHandlerBuffer
	{
		public byte[] data { get; internal set; } = new byte[0];

		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}
	}
}
