/*
 * Automates a site login and the submission of one listing by filling downloaded HTML forms.
 * LoginProc downloads the page at loginUrl and records it as CurUrl. It writes the site user's
 * name and password into inputs found by their container's label text, posts the form, and reports
 * through LoginCallback. PostHouseData downloads the form at postFormUrl, fills each element group
 * whose stripped text holds a known label, uploads up to six images, and posts. It then reports
 * success through ItemPostStop, or failure through PostNext. Both methods replace the shared
 * postPage and resolve relative URLs against CurUrl.
 */
using Openlab.Utils;
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace HouseClient
{
	public class CCGouFangPost : HousePostBase
	{
		/// <summary>
		/// Parsed form of the most recently downloaded page; each run of LoginProc or PostHouseData
		/// replaces it before filling.
		/// </summary>
		private HousePostWebPage postPage = null;

		/// <summary>
		/// Downloaded by LoginProc and stored as CurUrl, so the login form's relative action
		/// resolves against it.
		/// </summary>
		private string loginUrl = global::StringHelper.DecodeBase64Unicode("aABUAHQAdABwAHMAOgAvAC8AYQBjAGMAbwB1AG4AdAAuAGMAYwAuAGMAbgAvAHAATwBzAHQALwBsAG8AZwBpAG4A");
		/// <summary>
		/// Fetched only after a successful post, to find the new item's link and id.
		/// </summary>
		private string postedListUrl = global::StringHelper.DecodeBase64Unicode("aABvAHQAdABwAHMAOgAvAC8AdABkAGsANAAyAEkAZwBCAFkAcQBqAEUAOQB3ADAAQwBDAEcAbwB1AEYAYQBuAGcAUABvAHMAdAAuAHcAZQBiAGQAaQBhAG4AeQBhAC4AYwBuAC8AYwBnAGYALwBzAHQAZQBwADIALgBhAHMAcAB4AA==");
		/// <summary>
		/// Prefix for error log lines.
		/// </summary>
		private string siteName = global::StringHelper.DecodeBase64Unicode("QwBDAEcAbwB1AEYAYQBuAGcAUABvAHMAdAAuAA==");
		/// <summary>
		/// The form page PostHouseData fills; CheckLogin also probes it.
		/// </summary>
		private string postFormUrl = global::StringHelper.DecodeBase64Unicode("aABUAHQAdABwAHMAOgAvAC8AYQBjAGMAbwB1AG4AdAAuAGMAYwAuAGMAbgAvAEgAbwBtAGUALwBDAGEAdABlAGcAbwByAHkALwBQAG8AbwBsAEkAdABlAG0ALgBhAHMAcAB4AD8AQwBhAHQAZQBnAG8AcgB5AFAAbwBvAGwASQB0AGUAbQBJAGQAPQAzACYAUwB1AGIAQwBhAHQAZQBnAG8AcgB5AFAAbwBvAGwASQB0AGUAbQBJAGQAPQAzADgAJgBJAHMAUgBlAG4AdAA9AGYAYQBsAHMAZQA=");
		private string infoListUrl = global::StringHelper.DecodeBase64Unicode("aABUAHQAdABwAHMAOgAvAC8AYQBjAGMAbwB1AG4AdAAuAGMAYwAuAGMAbgAvAEgAbwBtAGUALwBNAHkAUABvAHMAdABzAC8AUABvAHMAdABJAG4AZgBvAC8ARwBlAG4AZQByAGEAbABMAGkAcwB0AC4AYQBzAHAAeAA=");

		public CCGouFangPost() : base(Encoding.UTF8)
		{
		}

		protected override void LoginProc()
		{
			// CurUrl is set even when the download returns nothing.
			string html = base.PostHelper.DownloadString(loginUrl);
			base.CurUrl = loginUrl;
			if (!string.IsNullOrEmpty(html))
			{
				postPage = HousePostWebPage.Create(html);
				// Only elements whose CSS class equals the decoded value exactly count as field
				// containers; the others are skipped.
				foreach (HtmlElement item in postPage.Form.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("ZABpAHYA")))
				{
					if (item.CssClass == global::StringHelper.DecodeBase64Unicode("bgBlAHcALQBmAG8AcgBtAC0AaQB0AGUAbQAgAGMAbABlAGEAcgBmAGkAeAA="))
					{
						string text = item.Text;
						// The container's label text decides which credential goes into its first
						// input. A container matching neither label is left as is, and each
						// matching one must hold at least one input.
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("4JCLUX/cfg==")))
						{
							List<HtmlElement> inputs = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(inputs[0], base.CurrentSiteUser.UserName);
						}
						else if (text.Contains(global::StringHelper.DecodeBase64Unicode("4JCLUVTQUw==")))
						{
							List<HtmlElement> inputs = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(inputs[0], base.CurrentSiteUser.Password);
						}
					}
				}
				// A missing action attribute yields an empty string, which is still passed to
				// GetContextUrl with CurUrl.
				string action = postPage.Form.GetAttributeString(global::StringHelper.DecodeBase64Unicode("YQBjAHQAaQBvAG4A"), string.Empty);
				action = HousePostBase.GetContextUrl(base.CurUrl, action);
				// PostForm overwrites html through ref with the response to the posted form.
				base.PostHelper.PostForm(action, postPage, ref html);
				if (!string.IsNullOrEmpty(html))
				{
					// Login counts as successful only when the response contains this decoded
					// marker.
					if (html.Contains(global::StringHelper.DecodeBase64Unicode("KHU3Yi1Ow1+WmXWY")))
					{
						base.LoginCallback(true, string.Empty);
					}
					else
					{
						string message = null;
						// Takes the text between the first ">" and the decoded delimiter as the
						// error shown to the user. If nothing is found, the generic FormError is
						// used and the whole response is logged.
						CrawlHelper.TrySubString(html, ">", global::StringHelper.DecodeBase64Unicode("JwA="), ref message);
						if (string.IsNullOrEmpty(message))
						{
							message = StringResource.FormError;
							LogManager.Error(siteName + " Login fail3: " + html);
						}
						base.LoginCallback(false, message);
					}
				}
				else
				{
					// The same decoded message is reported whether the login page or the post
					// response came back empty.
					base.LoginCallback(false, global::StringHelper.DecodeBase64Unicode("94tueKSLUX/cft6PpWMvZiZUY2tueAz/dl4UTsBo5WcNZ6FSL2YmVFNiAF8="));
				}
			}
			else
			{
				base.LoginCallback(false, global::StringHelper.DecodeBase64Unicode("94tueKSLUX/cft6PpWMvZiZUY2tueAz/dl4UTsBo5WcNZ6FSL2YmVFNiAF8="));
			}
		}

		public override bool CheckLogin()
		{
			// Delegates to the base overload, passing the posting form page and a decoded marker
			// text.
			return CheckLogin(postFormUrl, global::StringHelper.DecodeBase64Unicode("cABfAE4AZQB3AA=="));
		}

		protected override void PostHouseData()
		{
			string html = base.PostHelper.DownloadString(postFormUrl);
			if (!string.IsNullOrEmpty(html))
			{
				// The page must contain this decoded marker before anything is filled. Otherwise
				// it is logged and the item fails with FormError.
				if (html.Contains(global::StringHelper.DecodeBase64Unicode("bWGdmVJsQFcciF5sBUGriToa/g==")))
				{
					postPage = HousePostWebPage.Create(html);
					foreach (HtmlElement item in postPage.Form.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("dAByAA=="))) // "tr"
					{
						// Removes three decoded strings from the row text before label matching,
						// so spacing variants in labels don't break the Contains checks.
						string text = item.Text.Replace(global::StringHelper.DecodeBase64Unicode("IAA="), "")
							.Replace(global::StringHelper.DecodeBase64Unicode("oAA="), "").Replace(global::StringHelper.DecodeBase64Unicode("ADA="), "");
						// Each label branch ends with continue, so a row fills at most one group;
						// when a row's text matches several labels, the earliest branch wins.
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("4pmFkWxItwA=")))
						{
							List<HtmlElement> elements;
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA==")); // "input"
							// The title is cut with CrawlHelper.SubString to a limit of 20; the
							// area name uses 10 and the content text 200.
							postPage.SetFieldValue(elements[0], CrawlHelper.SubString(CurrentHouseData.Title, 20));
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("IZO/hIhmf3eW")))
						{
							List<HtmlElement> elements;
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(elements[0], CrawlHelper.SubString(CurrentHouseData.AreaName, 10));
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("yY/mcs5ncg==")))
						{
							List<HtmlElement> elements;
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA==")); // "input"
							// Picks the radio button whose following text matches RentTypeString.
							postPage.SelectRadioByNextText(elements[0], CurrentHouseData.RentData.RentTypeString, 0);
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("W2A8ZloY/zD/")))
						{
							List<HtmlElement> elements;
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("cwBlAGwAZQBjAHQA")); // "select"
							// The select is matched by visible text, and the address goes into the
							// row's first input.
							postPage.SetSelectByText(elements[0], CurrentHouseData.Wymc, 1);
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(elements[0], CurrentHouseData.Address);
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("nE1kll3/")))
						{
							List<HtmlElement> elements;
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							HouseType houseType = CurrentHouseData.HouseType;
							// The row must hold at least three inputs, filled in order with room,
							// office and toilet counts.
							postPage.SetFieldValue(elements[0], houseType.RoomCount.ToString());
							postPage.SetFieldValue(elements[1], houseType.OfficeCount.ToString());
							postPage.SetFieldValue(elements[2], houseType.ToiletCount.ToString());
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("cwBlAGwAZQBjAHQA"));
							postPage.SetSelectByText(elements[0], CurrentHouseData.ShortGanjiFitmentType, 1);
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("Qh6RVOuN")))
						{
							List<HtmlElement> elements;
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							// Inputs take, in order, the floor, the floor count and the house age.
							postPage.SetFieldValue(elements[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
							postPage.SetFieldValue(elements[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
							postPage.SetFieldValue(elements[2], CurrentHouseData.HouseAge.ToString());
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("9048aBr/")) || text.Contains(global::StringHelper.DecodeBase64Unicode("Zo5kjgM=")))
						{
							List<HtmlElement> elements;
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							// Either label leads here; the first input always gets the price, and
							// the second gets the payment only for OutRent data.
							postPage.SetFieldValue(elements[0], CurrentHouseData.Price.ToString());

							if (CurrentHouseData.DataType == HouseDataType.OutRent)
							{
								elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
								postPage.SetFieldValue(elements[1], CurrentHouseData.RentData.Payment.To58String());
							}
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("P2JLXLZytVEa/w==")))
						{
							List<HtmlElement> elements;
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("cwBlAGwAZQBjAHQA"));
							postPage.SetSelectByText(elements[0], CurrentHouseData.SubTypeName, -1);
							// The second select's text is a decoded prefix joined to
							// ShortHouseOri.
							postPage.SetSelectByText(elements[1], global::StringHelper.DecodeBase64Unicode("HWc=") + CurrentHouseData.ShortHouseOri, -1);
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(elements[0], CurrentHouseData.BuildArea.ToString());
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("4K2PngM9")))
						{
							List<HtmlElement> elements;
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA==")); // "input"
							postPage.SetFieldValue(elements[0], CrawlHelper.SubString(CurrentHouseData.ContentText, 200));
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("g7hbWzU+bV9/")))
						{
							List<HtmlElement> elements;
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							// Ticks the checkboxes whose following text matches entries of
							// HouseHave.
							postPage.SelectedCheckboxByNextText(elements[0], CurrentHouseData.RentData.HouseHave);
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("NXXdixr/")))
						{
							List<HtmlElement> elements;
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(elements[0], base.MobileNo);
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("cwBlAGwAZQBjAHQA"));
							// The first select is set to a fixed decoded option text.
							postPage.SetSelectByText(elements[0], global::StringHelper.DecodeBase64Unicode("NXXdi4SYpn4="), -1);
							continue;
						}
						// Matches HTML numeric character references literally, so only row text
						// that still contains these entity strings matches.
						if (text.Contains("&#x8054;&#x7CFB;&#x4EBA;"))
						{
							List<HtmlElement> elements;
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							// Uses the application's current user's DisplayName, not the site
							// account used to log in.
							postPage.SetFieldValue(elements[0], HouseGlobal.CurrentUser.DisplayName);
							continue;
						}
						if (text.Contains("&#x8054;&#x7CFB;&#x65B9;&#x5F0F;"))
						{
							List<HtmlElement> elements;
							elements = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("cwBlAGwAZQBjAHQA"));
							postPage.SetSelectByText(elements[0], global::StringHelper.DecodeBase64Unicode("MQA1AClZ"), 2);
						}
					}
					// At most six images are uploaded; for example, with 9 images GetRange yields
					// a new list of the first 6, and AllImages is left unchanged.
					List<HouseImage> images = CurrentHouseData.AllImages;
					if (images.Count > 6)
					{
						images = images.GetRange(0, 6);
					}
					// Both dictionaries are built once and reused for every image upload.
					Dictionary<string, string> fields = new Dictionary<string, string>();
					Dictionary<string, string> headers = new Dictionary<string, string>();
					string sessionId = null;
					// The session id is cut from the form page between two decoded markers and
					// sent only if found.
					if (CrawlHelper.TrySubString(html, global::StringHelper.DecodeBase64Unicode("QQBTAFAAUwBFAFMAUwBJAEQAIgAgADoAIAAiAA=="), global::StringHelper.DecodeBase64Unicode("IgA="), ref sessionId))
					{
						fields[global::StringHelper.DecodeBase64Unicode("QQBTAFAAUwBFAFMAUwBJAEQA")] = sessionId;
					}
					fields[global::StringHelper.DecodeBase64Unicode("")] = global::StringHelper.DecodeBase64Unicode("UwB1AGIAbQBpAHQAIABRAHUAZQByAHkA");
					// A fixed decoded header value sent with every upload.
					headers[global::StringHelper.DecodeBase64Unicode("VQBzAGUAcgAtAEEAZwBlAG4AdAA=")] = global::StringHelper.DecodeBase64Unicode("TQBvAHoAaQBsAGwAZQAvADQALgAwACAAKABjAG8AbQBwAGEAdABpAGIAbABlADsAIABNAFMASQBFACAAOAAuADAAOwAgAFcAaQBuAGQAbwB3AHMAIABOAFQAIAA1AC4AMQA7ACAALgBOAEUAVAAgAEMATABSACAAMgAuADAALgA1ADAANwAyADcALgA0ADIAOwAgAC4ATgBFAFQAIABDAEwAUgAgADMALgAwAC4AMwA3ADYAMQAuADEANgA4ADsgAC4ATgBFAFQAIABDAEwAUgAgADMALgA1AC4AMwAwADcAMgAxAC4AMQA3ADMAKQA=");
					string uploadUrl = HousePostBase.GetContextUrl(base.CurUrl, global::StringHelper.DecodeBase64Unicode("aABvAHQAdABwAHMAOgAvAC8AdABkAGsANAAyAEkAZwBCAFkAcQBqAEUAOQB3ADAAQwBDAEcAbwB1AEYAYQBuAGcAUABvAHMAdAAuAHcAZQBiAGQAaQBhAG4AeQBhAC4AYwBuAC8AaABvAHUAcwBlAC8AVQBwAGwAbwBhAGQA"));
					int picIndex = 0;
					foreach (HouseImage image in images)
					{
						// Each iteration overwrites this same entry with the current image's file
						// name before uploading.
						fields[global::StringHelper.DecodeBase64Unicode("")] = Path.GetFileName(image.LocalImage);
						string answer = UploadImage(image, fields, headers, uploadUrl, base.CurUrl, global::StringHelper.DecodeBase64Unicode("aABpAGQAZQBGAGkAbABlAFMAaQB6AGUA"), global::StringHelper.DecodeBase64Unicode("YQBwAHAAbABpAGMAYQB0AGkAbwBuAC8AbwBjAHQAZQB0AC0AcwB0AHIAZQBhAG0A"));
						if (!string.IsNullOrEmpty(answer))
						{
							// A non-empty answer must contain '@'; the text before the first one
							// is kept, e.g. "a1.jpg@x" gives "a1.jpg".
							string pic = answer.Substring(0, answer.IndexOf('@'));
							// picIndex grows only on a successful upload, so the numbered fields
							// run 0, 1, 2 without gaps; if the second of three uploads fails, the
							// third image fills index 1.
							postPage.SetValue(global::StringHelper.DecodeBase64Unicode("cABpAGMA") + picIndex.ToString(), pic); // "pic"
							picIndex++;
						}
					}
					string action = postPage.Form.GetAttributeString(global::StringHelper.DecodeBase64Unicode("YQBjAHQAaQBvAG4A"), string.Empty);
					action = HousePostBase.GetContextUrl(base.CurUrl, action);
					base.PostHelper.PostForm(action, postPage, ref html);
					if (!string.IsNullOrEmpty(html))
					{
						// Success is judged by a decoded marker in the post response; the listing
						// page is then scanned for the new item's link.
						if (html.Contains(global::StringHelper.DecodeBase64Unicode("EGKfUg==")))
						{
							string id = null;
							string url = null;
							html = base.PostHelper.DownloadString(postedListUrl);
							if (!string.IsNullOrEmpty(html))
							{
								HtmlDocument htmlDocument = HtmlDocument.Create(html);
								foreach (HtmlElement link in htmlDocument.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("YQA=")))
								{
									// Takes the first anchor whose text equals the decoded value
									// exactly, then stops.
									if (link.Text == global::StringHelper.DecodeBase64Unicode("FWM="))
									{
										string href = link.GetAttributeString(global::StringHelper.DecodeBase64Unicode("aAByAGUAZgA="), string.Empty);
										// The full URL is resolved against postedListUrl before
										// the trailing slash is stripped.
										url = HousePostBase.GetContextUrl(postedListUrl, href);
										if (href.EndsWith(global::StringHelper.DecodeBase64Unicode("LwA=")))
										{
											href = href.Substring(0, href.Length - 1);
										}
										// The id is the last path segment, e.g. "/h/123/" gives
										// "123".
										id = href.Substring(href.LastIndexOf('/') + 1);
										break;
									}
								}
							}
							// Success is reported even when the listing page is empty or has no
							// matching link; url and id are then null.
							base.ItemPostStop(HousePostStatus.Create(true, url, id));
						}
						else
						{
							string message = null;
							// The error text is extracted as in LoginProc; when none is found, the
							// whole response is logged and FormError is used.
							CrawlHelper.TrySubString(html, ">", global::StringHelper.DecodeBase64Unicode("JwA="), ref message);
							if (string.IsNullOrEmpty(message))
							{
								message = StringResource.FormError;
								LogManager.Error(siteName + global::StringHelper.DecodeBase64Unicode("UABvAHMAdABIAG8AdQBzAGUARABhAHQAYQAgADIAOgA=") + html);
							}
							base.PostNext(message);
						}
					}
					else
					{
						// The same decoded message covers an empty post response here and an empty
						// form page below.
						base.PostNext(global::StringHelper.DecodeBase64Unicode("94tueKSLUX/cft6PpWMvZiZUY2tueAz/dl4UTsBo5WcNZ6FSL2YmVFNiAF8="));
					}
				}
				else
				{
					LogManager.Error(siteName + global::StringHelper.DecodeBase64Unicode("UABvAHMAdABIAG8AdQBzAGUARABhAHQAYQA6AA==") + html);
					base.PostNext(StringResource.FormError);
				}
			}
			else
			{
				base.PostNext(global::StringHelper.DecodeBase64Unicode("94tueKSLUX/cft6PpWMvZiZUY2tueAz/dl4UTsBo5WcNZ6FSL2YmVFNiAF8="));
			}
		}
	}
}
