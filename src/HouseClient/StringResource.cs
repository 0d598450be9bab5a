namespace HouseClient
{
	public static class StringResource
	{
		/// <summary>
		/// A static field, not a const, so it can be reassigned at run time.
		/// </summary>
		public static string FormError = "The site's answer could not be read.";
	}
}
