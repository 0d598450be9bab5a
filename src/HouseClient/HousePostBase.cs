/*
 * Drives the posting of a list of houses through one HousePostHelper session, with each site's
 * steps in subclasses. Post stores the list, then goes straight to LoginCallback when CheckLogin
 * sees a live session, or to LoginProc otherwise. A successful LoginCallback starts a chain:
 * PostHouse puts the next house in CurrentHouseData and calls PostHouseData, and ItemPostStop or
 * PostNext records one status and calls PostHouse again until the list runs out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace HouseClient
{
	public abstract class HousePostBase
	{
		private List<HouseData> houses;
		private int houseIndex;

		protected HousePostHelper PostHelper;
		protected string CurUrl;
		public SiteUser CurrentSiteUser;
		protected HouseData CurrentHouseData;
		public bool LoginSuccess;
		public string LoginMessage;
		/// <summary>
		/// Never cleared, so a second Post on the same object appends. Program pairs Results[i]
		/// with houses[i], so each house should end with exactly one ItemPostStop.
		/// </summary>
		public List<HousePostStatus> Results = new List<HousePostStatus>();

		protected HousePostBase(Encoding encoding)
		{
			PostHelper = new HousePostHelper(encoding);
		}

		protected string MobileNo
		{
			// Throws unless HouseGlobal.CurrentUser was set first, as Program.Main does.
			get { return HouseGlobal.CurrentUser.MobileNo; }
		}

		protected abstract void LoginProc();

		public abstract bool CheckLogin();

		protected abstract void PostHouseData();

		protected bool CheckLogin(string url, string keyword)
		{
			string html = PostHelper.DownloadString(url);
			CurUrl = url;
			// A failed download gives null and so false; CurUrl is set either way.
			return html != null && html.Contains(keyword);
		}

		public void Post(List<HouseData> houses)
		{
			this.houses = houses;
			houseIndex = 0;
			if (CheckLogin())
			{
				LoginCallback(true, string.Empty);
			}
			else
			{
				LoginProc();
			}
		}

		protected void LoginCallback(bool success, string message)
		{
			LoginSuccess = success;
			LoginMessage = message;
			if (success)
			{
				PostHouse();
			}
		}

		private void PostHouse()
		{
			if (houseIndex < houses.Count)
			{
				// The index moves before PostHouseData runs, so an ItemPostStop made during that
				// call goes on to the next house.
				CurrentHouseData = houses[houseIndex++];
				PostHouseData();
			}
		}

		protected void ItemPostStop(HousePostStatus status)
		{
			Results.Add(status);
			PostHouse();
		}

		protected void PostNext(string message)
		{
			HousePostStatus status = HousePostStatus.Create(false, null, null);
			status.Message = message;
			ItemPostStop(status);
		}

		/// <summary>
		/// Body order: one part per field, then the file part named fileField with the file's own
		/// name, then the closing boundary. The caller's headers are copied, so its dictionary gets
		/// no Referer. Returns the site's answer, or null when the file can't be read or the
		/// request fails.
		/// </summary>
		protected string UploadImage(HouseImage image, Dictionary<string, string> fields, Dictionary<string, string> headers, string url, string referer, string fileField, string contentType)
		{
			byte[] data;
			try
			{
				data = File.ReadAllBytes(image.LocalImage);
			}
			catch (IOException ex)
			{
				Openlab.Utils.LogManager.Error(image.LocalImage + ": " + ex.Message);
				return null;
			}
			string boundary = "----" + DateTime.Now.Ticks.ToString("x");
			StringBuilder head = new StringBuilder();
			foreach (KeyValuePair<string, string> field in fields)
			{
				head.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"\r\n\r\n" + field.Value + "\r\n");
			}
			head.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + Path.GetFileName(image.LocalImage) + "\"\r\nContent-Type: " + contentType + "\r\n\r\n");
			MemoryStream body = new MemoryStream();
			foreach (byte[] part in new byte[][] { Encoding.UTF8.GetBytes(head.ToString()), data, Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n") })
			{
				body.Write(part, 0, part.Length);
			}
			Dictionary<string, string> allHeaders = new Dictionary<string, string>(headers);
			allHeaders["Referer"] = referer;
			return PostHelper.Post(url, body.ToArray(), "multipart/form-data; boundary=" + boundary, allHeaders);
		}

		/// <summary>
		/// Resolves url against baseUrl: with base path /a/b, url c gives /a/c and /c gives /c on
		/// the same host; an absolute url keeps its own host.
		/// </summary>
		public static string GetContextUrl(string baseUrl, string url)
		{
			return new Uri(new Uri(baseUrl), url).ToString();
		}
	}
}
