/*
 * Sends the client's HTTP requests over one HttpClient, whose cookie container keeps the login
 * session between calls on the same helper. The constructor's encoding is used for non-ASCII
 * header values, for url-encoding form fields and for decoding every answer. Failures are logged
 * and come back as null, which callers take to mean no answer.
 */
using Openlab.Utils;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web;

namespace HouseClient
{
	public class HousePostHelper
	{
		private Encoding encoding;
		private HttpClient client;

		public HousePostHelper(Encoding encoding)
		{
			this.encoding = encoding;
			client = new HttpClient(new SocketsHttpHandler { CookieContainer = new CookieContainer(), RequestHeaderEncodingSelector = (name, request) => encoding });
		}

		public string DownloadString(string url)
		{
			return Post(url, null, null, new Dictionary<string, string>());
		}

		public bool PostForm(string url, HousePostWebPage page, ref string html)
		{
			StringBuilder form = new StringBuilder();
			foreach (KeyValuePair<string, string> field in page.Fields)
			{
				// Fields keep document order and repeated names stay, so two checked checkboxes
				// give c=x&c=z; a space becomes +.
				form.Append((form.Length > 0 ? "&" : "") + HttpUtility.UrlEncode(field.Key, encoding) + "=" + HttpUtility.UrlEncode(field.Value, encoding));
			}
			html = Post(url, encoding.GetBytes(form.ToString()), "application/x-www-form-urlencoded", new Dictionary<string, string>());
			return html != null;
		}

		// data null: a GET. HOUSECLIENT_SITE, when set, takes every request to that address with the URL's own path and query.
		public string Post(string url, byte[] data, string contentType, Dictionary<string, string> headers)
		{
			try
			{
				Uri uri = new Uri(url);
				string site = Environment.GetEnvironmentVariable("HOUSECLIENT_SITE");
				if (!string.IsNullOrEmpty(site))
				{
					uri = new Uri(new Uri(site), uri.PathAndQuery);
				}
				HttpRequestMessage request = new HttpRequestMessage(data == null ? HttpMethod.Get : HttpMethod.Post, uri);
				foreach (KeyValuePair<string, string> header in headers)
				{
					request.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
				if (data != null)
				{
					request.Content = new ByteArrayContent(data);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				// Blocks until the whole body is read, and decodes it with the helper's encoding
				// whatever charset the answer names.
				return encoding.GetString(client.Send(request).Content.ReadAsByteArrayAsync().Result);
			}
			catch (Exception ex)
			{
				LogManager.Error(url + ": " + ex.Message);
				return null;
			}
		}
	}
}
