/*
 * Outcome of posting one house: success, the listing URL and id, or a failure Message, which
 * Create leaves null.
 */
namespace HouseClient
{
	public class HousePostStatus
	{
		public bool Success;
		public string Url;
		public string Id;
		public string Message;

		public static HousePostStatus Create(bool success, string url, string id)
		{
			HousePostStatus status = new HousePostStatus();
			status.Success = success;
			status.Url = url;
			status.Id = id;
			return status;
		}
	}
}
