using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace HouseClient
{
	public class Program
	{
		public static void Main(string[] args)
		{
			// Fewer than five arguments print the usage and post nothing.
			if (args.Length < 5)
			{
				Console.WriteLine("Usage: HouseClient <houses.xml> <site user> <password> <contact name> <mobile>");
				return;
			}
			List<HouseData> houses;
			using (FileStream stream = File.OpenRead(args[0]))
			{
				houses = (List<HouseData>)new XmlSerializer(typeof(List<HouseData>)).Deserialize(stream);
			}
			HouseGlobal.CurrentUser = new HouseUser { DisplayName = args[3], MobileNo = args[4] };
			CCGouFangPost post = new CCGouFangPost();
			post.CurrentSiteUser = new SiteUser { UserName = args[1], Password = args[2] };
			post.Post(houses);
			Console.WriteLine(post.LoginSuccess ? "Logged in." : "Login failed: " + post.LoginMessage);
			// Results[i] belongs to houses[i] because houses are posted in order and each adds one
			// status; after a failed login the list is empty.
			for (int i = 0; i < post.Results.Count; i++)
			{
				HousePostStatus status = post.Results[i];
				Console.WriteLine(houses[i].Title + ": " + (status.Success ? "posted, id " + status.Id + ", " + status.Url : "failed: " + status.Message));
			}
		}
	}
}
