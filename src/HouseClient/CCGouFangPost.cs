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
		private HousePostWebPage postPage = null;

		private string loginUrl = global::StringHelper.DecodeBase64Unicode("aABUAHQAdABwAHMAOgAvAC8AYQBjAGMAbwB1AG4AdAAuAGMAYwAuAGMAbgAvAHAATwBzAHQALwBsAG8AZwBpAG4A");
		private string postedListUrl = global::StringHelper.DecodeBase64Unicode("aABvAHQAdABwAHMAOgAvAC8AdABkAGsANAAyAEkAZwBCAFkAcQBqAEUAOQB3ADAAQwBDAEcAbwB1AEYAYQBuAGcAUABvAHMAdAAuAHcAZQBiAGQAaQBhAG4AeQBhAC4AYwBuAC8AYwBnAGYALwBzAHQAZQBwADIALgBhAHMAcAB4AA==");
		private string siteName = global::StringHelper.DecodeBase64Unicode("QwBDAEcAbwB1AEYAYQBuAGcAUABvAHMAdAAuAA==");
		private string postFormUrl = global::StringHelper.DecodeBase64Unicode("aABUAHQAdABwAHMAOgAvAC8AYQBjAGMAbwB1AG4AdAAuAGMAYwAuAGMAbgAvAEgAbwBtAGUALwBDAGEAdABlAGcAbwByAHkALwBQAG8AbwBsAEkAdABlAG0ALgBhAHMAcAB4AD8AQwBhAHQAZQBnAG8AcgB5AFAAbwBvAGwASQB0AGUAbQBJAGQAPQAzACYAUwB1AGIAQwBhAHQAZQBnAG8AcgB5AFAAbwBvAGwASQB0AGUAbQBJAGQAPQAzADgAJgBJAHMAUgBlAG4AdAA9AGYAYQBsAHMAZQA=");
		private string infoListUrl = global::StringHelper.DecodeBase64Unicode("aABUAHQAdABwAHMAOgAvAC8AYQBjAGMAbwB1AG4AdAAuAGMAYwAuAGMAbgAvAEgAbwBtAGUALwBNAHkAUABvAHMAdABzAC8AUABvAHMAdABJAG4AZgBvAC8ARwBlAG4AZQByAGEAbABMAGkAcwB0AC4AYQBzAHAAeAA=");

		public CCGouFangPost() : base(System.Text.Encoding.UTF8)
		{
		}

		static CCGouFangPost()
		{
		}

		protected override void LoginProc()
		{
			string html = base.PostHelper.DownloadString(loginUrl);
			base.CurUrl = loginUrl;
			if (!string.IsNullOrEmpty(html))
			{
				postPage = HousePostWebPage.Create(html);
				foreach (HtmlElement item in postPage.Form.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("ZABpAHYA")))
				{
					if (item.CssClass == global::StringHelper.DecodeBase64Unicode("bgBlAHcALQBmAG8AcgBtAC0AaQB0AGUAbQAgAGMAbABlAGEAcgBmAGkAeAA="))
					{
						string text = item.Text;
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("4JCLUX/cfg==")))
						{
							List<HtmlElement> elementsByTagName = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(elementsByTagName[0], base.CurrentSiteUser.UserName);
						}
						else if (text.Contains(global::StringHelper.DecodeBase64Unicode("4JCLUVTQUw==")))
						{
							List<HtmlElement> elementsByTagName = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(elementsByTagName[0], base.CurrentSiteUser.Password);
						}
					}
				}
				string attributeString = postPage.Form.GetAttributeString(global::StringHelper.DecodeBase64Unicode("YQBjAHQAaQBvAG4A"), string.Empty);
				attributeString = HousePostBase.GetContextUrl(base.CurUrl, attributeString);
				base.PostHelper.PostForm(attributeString, postPage, ref html);
				if (!string.IsNullOrEmpty(html))
				{
					if (html.Contains(global::StringHelper.DecodeBase64Unicode("KHU3Yi1Ow1+WmXWY")))
					{
						base.LoginCallback(true, string.Empty);
					}
					else
					{
						string value = null;
						CrawlHelper.TrySubString(html, ">", global::StringHelper.DecodeBase64Unicode("JwA="), ref value);
						if (string.IsNullOrEmpty(value))
						{
							value = StringResource.FormError;
							LogManager.Error(siteName + " Login fail3: " + html);
						}
						base.LoginCallback(false, value);
					}
				}
				else
				{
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
			return CheckLogin(postFormUrl, global::StringHelper.DecodeBase64Unicode("cABfAE4AZQB3AA=="));
		}

		protected override void PostHouseData()
		{
			string html = base.PostHelper.DownloadString(postFormUrl);
			if (!string.IsNullOrEmpty(html))
			{
				if (html.Contains(global::StringHelper.DecodeBase64Unicode("bWGdmVJsQFcciF5sBUGriToa/g==")))
				{
					postPage = HousePostWebPage.Create(html);
					foreach (HtmlElement item in postPage.Form.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("dAByAA=="))) // "tr"
					{
						string text = item.Text.Replace(global::StringHelper.DecodeBase64Unicode("IAA="), "")
							.Replace(global::StringHelper.DecodeBase64Unicode("oAA="), "").Replace(global::StringHelper.DecodeBase64Unicode("ADA="), "");
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("4pmFkWxItwA=")))
						{
							List<HtmlElement> elementsByTagName2;
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA==")); // "input"
							postPage.SetFieldValue(elementsByTagName2[0], CrawlHelper.SubString(CurrentHouseData.Title, 20));
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("IZO/hIhmf3eW")))
						{
							List<HtmlElement> elementsByTagName2;
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(elementsByTagName2[0], CrawlHelper.SubString(CurrentHouseData.AreaName, 10));
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("yY/mcs5ncg==")))
						{
							List<HtmlElement> elementsByTagName2;
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA==")); // "input"
							postPage.SelectRadioByNextText(elementsByTagName2[0], CurrentHouseData.RentData.RentTypeString, 0);
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("W2A8ZloY/zD/")))
						{
							List<HtmlElement> elementsByTagName2;
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("cwBlAGwAZQBjAHQA")); // "select"
							postPage.SetSelectByText(elementsByTagName2[0], CurrentHouseData.Wymc, 1);
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(elementsByTagName2[0], CurrentHouseData.Address);
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("nE1kll3/")))
						{
							List<HtmlElement> elementsByTagName2;
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							HouseType houseType = CurrentHouseData.HouseType;
							postPage.SetFieldValue(elementsByTagName2[0], houseType.RoomCount.ToString());
							postPage.SetFieldValue(elementsByTagName2[1], houseType.OfficeCount.ToString());
							postPage.SetFieldValue(elementsByTagName2[2], houseType.ToiletCount.ToString());
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("cwBlAGwAZQBjAHQA"));
							postPage.SetSelectByText(elementsByTagName2[0], CurrentHouseData.ShortGanjiFitmentType, 1);
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("Qh6RVOuN")))
						{
							List<HtmlElement> elementsByTagName2;
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(elementsByTagName2[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
							postPage.SetFieldValue(elementsByTagName2[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
							postPage.SetFieldValue(elementsByTagName2[2], CurrentHouseData.HouseAge.ToString());
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("9048aBr/")) || text.Contains(global::StringHelper.DecodeBase64Unicode("Zo5kjgM=")))
						{
							List<HtmlElement> elementsByTagName2;
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(elementsByTagName2[0], CurrentHouseData.Price.ToString());

							if (CurrentHouseData.DataType == HouseDataType.OutRent)
							{
								elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
								postPage.SetFieldValue(elementsByTagName2[1], CurrentHouseData.RentData.Payment.To58String());
							}
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("P2JLXLZytVEa/w==")))
						{
							List<HtmlElement> elementsByTagName2;
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("cwBlAGwAZQBjAHQA"));
							postPage.SetSelectByText(elementsByTagName2[0], CurrentHouseData.SubTypeName, -1);
							postPage.SetSelectByText(elementsByTagName2[1], global::StringHelper.DecodeBase64Unicode("HWc=") + CurrentHouseData.ShortHouseOri, -1);
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(elementsByTagName2[0], CurrentHouseData.BuildArea.ToString());
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("4K2PngM9")))
						{
							List<HtmlElement> elementsByTagName2;
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA==")); // "input"
							postPage.SetFieldValue(elementsByTagName2[0], CrawlHelper.SubString(CurrentHouseData.ContentText, 200));
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("g7hbWzU+bV9/")))
						{
							List<HtmlElement> elementsByTagName2;
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SelectedCheckboxByNextText(elementsByTagName2[0], CurrentHouseData.RentData.HouseHave);
							continue;
						}
						if (text.Contains(global::StringHelper.DecodeBase64Unicode("NXXdixr/")))
						{
							List<HtmlElement> elementsByTagName2;
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(elementsByTagName2[0], base.MobileNo);
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("cwBlAGwAZQBjAHQA"));
							postPage.SetSelectByText(elementsByTagName2[0], global::StringHelper.DecodeBase64Unicode("NXXdi4SYpn4="), -1);
							continue;
						}
						if (text.Contains("&#x8054;&#x7CFB;&#x4EBA;"))
						{
							List<HtmlElement> elementsByTagName2;
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("aQBuAHAAdQB0AA=="));
							postPage.SetFieldValue(elementsByTagName2[0], HouseGlobal.CurrentUser.DisplayName);
							continue;
						}
						if (text.Contains("&#x8054;&#x7CFB;&#x65B9;&#x5F0F;"))
						{
							List<HtmlElement> elementsByTagName2;
							elementsByTagName2 = item.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("cwBlAGwAZQBjAHQA"));
							postPage.SetSelectByText(elementsByTagName2[0], global::StringHelper.DecodeBase64Unicode("MQA1AClZ"), 2);
						}
					}
					List<HouseImage> list = CurrentHouseData.AllImages;
					if (list.Count > 6)
					{
						list = list.GetRange(0, 6);
					}
					Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
					Dictionary<string, string> dictionary3 = new Dictionary<string, string>();
					string sessionId = null;
					if (CrawlHelper.TrySubString(html, global::StringHelper.DecodeBase64Unicode("QQBTAFAAUwBFAFMAUwBJAEQAIgAgADoAIAAiAA=="), global::StringHelper.DecodeBase64Unicode("IgA="), ref sessionId))
					{
						dictionary2[global::StringHelper.DecodeBase64Unicode("QQBTAFAAUwBFAFMAUwBJAEQA")] = sessionId;
					}
					dictionary2[global::StringHelper.DecodeBase64Unicode("")] = global::StringHelper.DecodeBase64Unicode("UwB1AGIAbQBpAHQAIABRAHUAZQByAHkA");
					dictionary3[global::StringHelper.DecodeBase64Unicode("VQBzAGUAcgAtAEEAZwBlAG4AdAA=")] = global::StringHelper.DecodeBase64Unicode("TQBvAHoAaQBsAGwAZQAvADQALgAwACAAKABjAG8AbQBwAGEAdABpAGIAbABlADsAIABNAFMASQBFACAAOAAuADAAOwAgAFcAaQBuAGQAbwB3AHMAIABOAFQAIAA1AC4AMQA7ACAALgBOAEUAVAAgAEMATABSACAAMgAuADAALgA1ADAANwAyADcALgA0ADIAOwAgAC4ATgBFAFQAIABDAEwAUgAgADMALgAwAC4AMwA3ADYAMQAuADEANgA4ADsgAC4ATgBFAFQAIABDAEwAUgAgADMALgA1AC4AMwAwADcAMgAxAC4AMQA3ADMAKQA=");
					string text2 = HousePostBase.GetContextUrl(base.CurUrl, global::StringHelper.DecodeBase64Unicode("aABvAHQAdABwAHMAOgAvAC8AdABkAGsANAAyAEkAZwBCAFkAcQBqAEUAOQB3ADAAQwBDAEcAbwB1AEYAYQBuAGcAUABvAHMAdAAuAHcAZQBiAGQAaQBhAG4AeQBhAC4AYwBuAC8AaABvAHUAcwBlAC8AVQBwAGwAbwBhAGQA"));
					int num = 0;
					foreach (HouseImage item2 in list)
					{
						dictionary2[global::StringHelper.DecodeBase64Unicode("")] = Path.GetFileName(item2.LocalImage);
						string text3 = UploadImage(item2, dictionary2, dictionary3, text2, base.CurUrl, global::StringHelper.DecodeBase64Unicode("aABpAGQAZQBGAGkAbABlAFMAaQB6AGUA"), global::StringHelper.DecodeBase64Unicode("YQBwAHAAbABpAGMAYQB0AGkAbwBuAC8AbwBjAHQAZQB0AC0AcwB0AHIAZQBhAG0A"));
						if (!string.IsNullOrEmpty(text3))
						{
							int num2 = text3.IndexOf('@');
							string value = text3.Substring(0, num2);
							postPage.SetValue(global::StringHelper.DecodeBase64Unicode("cABpAGMA") + num.ToString(), value); // "pic"
							num++;
						}
					}
					string attributeString2 = postPage.Form.GetAttributeString(global::StringHelper.DecodeBase64Unicode("YQBjAHQAaQBvAG4A"), string.Empty);
					attributeString2 = HousePostBase.GetContextUrl(base.CurUrl, attributeString2);
					base.PostHelper.PostForm(attributeString2, postPage, ref html);
					if (!string.IsNullOrEmpty(html))
					{
						if (html.Contains(global::StringHelper.DecodeBase64Unicode("EGKfUg==")))
						{
							string idstr = null;
							string str = null;
							html = base.PostHelper.DownloadString(postedListUrl);
							if (!string.IsNullOrEmpty(html))
							{
								HtmlDocument htmlDocument = HtmlDocument.Create(html);
								foreach (HtmlElement item3 in htmlDocument.GetElementsByTagName(global::StringHelper.DecodeBase64Unicode("YQA=")))
								{
									if (item3.Text == global::StringHelper.DecodeBase64Unicode("FWM="))
									{
										string attributeString3 = item3.GetAttributeString(global::StringHelper.DecodeBase64Unicode("aAByAGUAZgA="), string.Empty);
										str = HousePostBase.GetContextUrl(postedListUrl, attributeString3);
										if (attributeString3.EndsWith(global::StringHelper.DecodeBase64Unicode("LwA=")))
										{
											attributeString3 = attributeString3.Substring(0, attributeString3.Length - 1);
										}
										int num3 = attributeString3.LastIndexOf('/');
										idstr = attributeString3.Substring(num3 + 1);
										break;
									}
								}
							}
							base.ItemPostStop(HousePostStatus.Create(true, str, idstr));
						}
						else
						{
							string value2 = null;
							CrawlHelper.TrySubString(html, ">", global::StringHelper.DecodeBase64Unicode("JwA="), ref value2);
							if (string.IsNullOrEmpty(value2))
							{
								value2 = StringResource.FormError;
								LogManager.Error(siteName + global::StringHelper.DecodeBase64Unicode("UABvAHMAdABIAG8AdQBzAGUARABhAHQAYQAgADIAOgA=") + html);
							}
							base.PostNext(value2);
						}
					}
					else
					{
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
