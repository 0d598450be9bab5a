/*
 * Runs Program.Main end to end against SiteStub.Site, started with user agent and password secret,
 * with HOUSECLIENT_SITE pointing every client request at it. Run writes the houses to a temporary
 * XML file and returns what Main printed. Site.Listings and Site.Uploads are static and shared by
 * all tests, so checks use a count taken first or the last entries.
 */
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
		// Port 0 lets the system pick the port; Urls then holds the bound address.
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
		// The root name is the one XmlSerializer expects for List<HouseData>.
		File.WriteAllText(file, "<ArrayOfHouseData>" + houses + "</ArrayOfHouseData>");
		StringWriter output = new StringWriter();
		// Replaces the process's console output, so Main's lines land in this writer.
		Console.SetOut(output);
		Program.Main(new[] { file, "agent", password, "王先生", "13800000000" });
		return output.ToString();
	}

	[Fact]
	public void LogsInWithTheRightPasswordOnly()
	{
		int stored = Site.Listings.Count;
		Assert.Contains("Login failed: Wrong user name or password.", Run("wrong", House("Flat", "Sale", "")));
		Assert.Equal(stored, Site.Listings.Count);
		Assert.Contains("Logged in.", Run("secret", ""));
	}

	[Fact]
	public void IsLoggedInOnlyAfterLogin()
	{
		CCGouFangPost post = new CCGouFangPost();
		post.CurrentSiteUser = new SiteUser { UserName = "agent", Password = "secret" };
		// A new instance has not logged in yet. Post logs in even with no houses, and the session
		// then holds.
		Assert.False(post.CheckLogin());
		post.Post(new List<HouseData>());
		Assert.True(post.CheckLogin());
	}

	[Fact]
	public void PostsSaleAndRentListingsWithTheirPhotos()
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		File.WriteAllBytes(Path.Combine(dir, "a.png"), new byte[] { 1 });
		File.WriteAllBytes(Path.Combine(dir, "b.png"), new byte[] { 2 });
		string output = Run("secret", House("Sale flat", "Sale", "<Price>158</Price><AllImages><HouseImage><LocalImage>" + dir + "/a.png</LocalImage></HouseImage><HouseImage><LocalImage>" + dir + "/b.png</LocalImage></HouseImage></AllImages>")
			+ House("Rent flat", "OutRent", "<Price>2500</Price><RentData><RentTypeString>合租</RentTypeString><Payment><Deposit>1</Deposit><Pay>3</Pay></Payment></RentData><AllImages><HouseImage><LocalImage>" + dir + "/b.png</LocalImage></HouseImage></AllImages>"));
		Dictionary<string, string> sale = Site.Listings[Site.Listings.Count - 2], rent = Site.Listings[Site.Listings.Count - 1];
		Assert.Contains("Sale flat: posted, id " + sale["id"] + ", ", output);
		Assert.Contains("Rent flat: posted, id " + rent["id"] + ", ", output);
		// Phone and contact come from Main's arguments. pic0 and pic1 are upload ids that the site
		// maps back to file names.
		Assert.Equal(new[] { "Sale flat", "158", "3", "2", "1", "精装修", "13800000000", "王先生", "a.png", "b.png" }, new[] { sale["title"], sale["price"], sale["room"], sale["office"], sale["toilet"], sale["fitment"], sale["phone"], sale["contact"], Site.Uploads[sale["pic0"]], Site.Uploads[sale["pic1"]] });
		Assert.EndsWith("南", sale["orientation"]);
		// The payment text is what Payment.To58String gives for Deposit 1 and Pay 3.
		Assert.Equal(new[] { "合租", "2500", "押1付3", "b.png" }, new[] { rent["renttype"], rent["price"], rent["payment"], Site.Uploads[rent["pic0"]] });
	}

	[Fact]
	public void EmptyTitleIsRefusedAndTheNextListingPosted()
	{
		string output = Run("secret", House("", "Sale", "") + House("Next flat", "Sale", ""));
		// The empty title makes the output line start with the colon. The refused house does not
		// stop the next one.
		Assert.Contains(": failed: The title is empty.", output);
		Assert.Contains("Next flat: posted, id " + Site.Listings[Site.Listings.Count - 1]["id"] + ", ", output);
	}
}
