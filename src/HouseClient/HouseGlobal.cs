/*
 * Process-wide contact user: Program.Main sets CurrentUser before posting, and
 * HousePostBase.MobileNo reads it.
 */
namespace HouseClient
{
	public static class HouseGlobal
	{
		public static HouseUser CurrentUser;
	}

	public class HouseUser
	{
		public string DisplayName;
		public string MobileNo;
	}

	public class SiteUser
	{
		public string UserName;
		public string Password;
	}
}
