// Stands in for the network layer under WWW and UnityWebRequest: one shared HttpClient; file:// URLs are read from disk.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal sealed class HttpResult
	{
		public byte[] bytes = new byte[0];
		public string error;
	}

	internal static class Http
	{
		/// <summary>
		/// HttpClient's 100-second timeout applies to every request, and the exception's message
		/// becomes the error; UnityWebRequest's default timeout of 0 means it waits without limit.
		/// </summary>
		private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };

		internal static async Task<HttpResult> Send(string url, HttpContent body)
		{
			HttpResult result = new HttpResult();
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					result.bytes = await File.ReadAllBytesAsync(uri.LocalPath).ConfigureAwait(false);
					return result;
				}
				HttpResponseMessage response = body == null
					? await _client.GetAsync(uri).ConfigureAwait(false)
					: await _client.PostAsync(uri, body).ConfigureAwait(false);
				result.bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode)
				{
					result.error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception ex)
			{
				result.error = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
			}
			return result;
		}
	}
}
