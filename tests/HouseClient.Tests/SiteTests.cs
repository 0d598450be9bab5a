using HouseClient;
using SiteStub;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// The client against the site stand-in, started once in this process on a free port.
public class SiteTests
{
	static SiteTests()
	{
		Environment.SetEnvironmentVariable("HOUSECLIENT_SITE", new List<string>(Site.Start(new[] { "--urls", "http://127.0.0.1:0", "--user", "agent", "--password", "secret" }).Urls)[0]);
	}

	private static string House(string title, string type, string parts)
	{
		return "<HouseData><Title>" + title + "</Title><DataType>" + type + "</DataType><ShortGanjiFitmentType>精装修</ShortGanjiFitmentType><ShortHouseOri>南</ShortHouseOri>"
			+ "<HouseType><RoomCount>3</RoomCount><OfficeCount>2</OfficeCount><ToiletCount>1</ToiletCount></HouseType>" + parts + "</HouseData>";
	}

	private static string Run(string password, string houses)
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, "<ArrayOfHouseData>" + houses + "</ArrayOfHouseData>");
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Program.Main(new[] { file, "agent", password, "王先生", "13800000000" });
		return output.ToString();
	}

	[Fact]
	public void LoginJob()
	{
		int stored = Site.Listings.Count;
		Assert.Contains("Login failed: Wrong user name or password.", Run("wrong", House("Flat", "Sale", "")));
		Assert.Equal(stored, Site.Listings.Count);
		Assert.Contains("Logged in.", Run("secret", ""));
	}

	[Fact]
	public void CheckLoginJob()
	{
		CCGouFangPost post = new CCGouFangPost();
		post.CurrentSiteUser = new SiteUser { UserName = "agent", Password = "secret" };
		Assert.False(post.CheckLogin());
		post.Post(new List<HouseData>());
		Assert.True(post.CheckLogin());
	}
}
