// Stand-in of the listing site that CCGouFangPost posts to (the real site can't be had here): login, the user centre
// with the listing form, photo upload and posting, kept in memory. The strings the client looks for are its own encoded literals.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Text;

namespace SiteStub
{
	public class Site
	{
		public static List<Dictionary<string, string>> Listings = new List<Dictionary<string, string>>();
		public static Dictionary<string, string> Uploads = new Dictionary<string, string>();
		private static HashSet<string> sessions = new HashSet<string>();

		public static void Main(string[] args)
		{
			Start(args).WaitForShutdown();
		}

		public static WebApplication Start(string[] args)
		{
			WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
			builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
			WebApplication app = builder.Build();
			string user = app.Configuration["user"], password = app.Configuration["password"];
			app.Run(async context =>
			{
				HttpRequest request = context.Request;
				IFormCollection form = request.HasFormContentType ? await request.ReadFormAsync() : null;
				string sid = request.Cookies["sid"], html;
				if (form != null && request.Path == "/login")
				{
					html = Error("Wrong user name or password.");
					if (form["user"] == user && form["password"] == password)
					{
						sid = Guid.NewGuid().ToString("N");
						sessions.Add(sid);
						context.Response.Cookies.Append("sid", sid);
						html = UserCentre(sid);
					}
				}
				else if (form != null && form.Files.Count > 0 && sessions.Contains(form[D("QQBTAFAAUwBFAFMAUwBJAEQA")]))
				{
					string id = "f" + (Uploads.Count + 1);
					Uploads[id] = form.Files[0].FileName;
					html = id + "@" + form.Files[0].FileName;
				}
				else if (!sessions.Contains(sid))
				{
					string item = "<div class=\"" + D("bgBlAHcALQBmAG8AcgBtAC0AaQB0AGUAbQAgAGMAbABlAGEAcgBmAGkAeAA=") + "\">";
					html = "<html><body><form action=\"/login\" method=\"post\">" + item + D("4JCLUX/cfg==") + Input("user") + "</div>" + item + D("4JCLUVTQUw==")
						+ "<input type=\"password\" name=\"password\"></div><input type=\"submit\"></form></body></html>";
				}
				else
				{
					html = form != null && request.Path == "/post" ? PostListing(form) : UserCentre(sid);
				}
				await context.Response.WriteAsync(html);
			});
			app.Start();
			return app;
		}

		private static string PostListing(IFormCollection form)
		{
			Dictionary<string, string> listing = new Dictionary<string, string>();
			foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> field in form)
			{
				listing[field.Key] = field.Value.ToString();
				if (field.Key.StartsWith(D("cABpAGMA")) && !Uploads.ContainsKey(field.Value))
				{
					return Error("Photo " + field.Value + " was not uploaded.");
				}
			}
			if (string.IsNullOrEmpty(listing.GetValueOrDefault("title")))
			{
				return Error("The title is empty.");
			}
			listing["id"] = (Listings.Count + 1).ToString();
			Listings.Add(listing);
			Console.WriteLine("Listing " + listing["id"] + ": " + string.Join(" ", listing));
			return "<html><body>" + D("EGKfUg==") + "</body></html>";
		}

		private static string UserCentre(string sid)
		{
			StringBuilder page = new StringBuilder("<html><body><p>" + D("KHU3Yi1Ow1+WmXWY") + " " + D("cABfAE4AZQB3AA==") + "</p><p>" + D("bWGdmVJsQFcciF5sBUGriToa/g==") + "</p>");
			page.Append("<p>" + D("QQBTAFAAUwBFAFMAUwBJAEQAIgAgADoAIAAiAA==") + sid + D("IgA=") + "</p><form action=\"/post\" method=\"post\"><table>");
			page.Append(Row(D("4pmFkWxItwA="), Input("title")) + Row(D("IZO/hIhmf3eW"), Input("area")));
			page.Append(Row(D("yY/mcs5ncg=="), Choices("radio", "renttype", "整租", "合租")));
			page.Append(Row(D("W2A8ZloY/zD/"), Select("estate", "请选择", "阳光花园", "翠湖苑") + Input("address")));
			page.Append(Row(D("nE1kll3/"), Input("room") + Input("office") + Input("toilet") + Select("fitment", "毛坯", "简单装修", "精装修")));
			page.Append(Row(D("Qh6RVOuN"), Input("floor") + Input("floors") + Input("age")));
			page.Append(Row(D("9048aBr/"), Input("price") + Input("payment")));
			page.Append(Row(D("P2JLXLZytVEa/w=="), Select("subtype", "公寓", "普通住宅", "别墅") + Select("orientation", D("HWc=") + "东", D("HWc=") + "南", D("HWc=") + "西", D("HWc=") + "北") + Input("buildarea")));
			page.Append(Row(D("4K2PngM9"), Input("content")));
			page.Append(Row(D("g7hbWzU+bV9/"), Choices("checkbox", "have", "床", "空调", "洗衣机", "冰箱")));
			page.Append(Row(D("NXXdixr/"), Input("phone") + Select("phonetype", "-", D("NXXdi4SYpn4="))));
			page.Append(Row("&#x8054;&#x7CFB;&#x4EBA;", Input("contact")));
			page.Append(Row("&#x8054;&#x7CFB;&#x65B9;&#x5F0F;", Select("contactway", "-", "QQ", D("MQA1AClZ"))));
			page.Append("</table><input type=\"submit\"></form>");
			for (int i = Listings.Count - 1; i >= 0; i--)
			{
				page.Append("<p><a href=\"/house/edit/" + Listings[i]["id"] + "/\">" + D("FWM=") + "</a></p>");
			}
			return page.Append("</body></html>").ToString();
		}

		private static string D(string encoded)
		{
			return StringHelper.DecodeBase64Unicode(encoded);
		}

		private static string Error(string message)
		{
			return "<p>" + message + D("JwA=") + "</p>";
		}

		private static string Row(string label, string controls)
		{
			return "<tr><td>" + label + "</td><td>" + controls + "</td></tr>";
		}

		private static string Input(string name)
		{
			return "<input name=\"" + name + "\">";
		}

		private static string Select(string name, params string[] options)
		{
			return "<select name=\"" + name + "\"><option>" + string.Join("</option><option>", options) + "</option></select>";
		}

		private static string Choices(string type, string name, params string[] texts)
		{
			StringBuilder choices = new StringBuilder();
			foreach (string text in texts)
			{
				choices.Append("<input type=\"" + type + "\" name=\"" + name + "\" value=\"" + text + "\">" + text + " ");
			}
			return choices.ToString();
		}
	}
}
