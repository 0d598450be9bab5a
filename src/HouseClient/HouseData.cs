/*
 * Plain data for one house listing, filled by XmlSerializer in Program.Main and read by the
 * posting code. Nested objects start non-null, so an XML entry without them still gives empty
 * HouseType, HouseFloor, RentData and an empty image list.
 */
using System.Collections.Generic;

namespace HouseClient
{
	public enum HouseDataType
	{
		Sale,
		OutRent
	}

	public class HouseData
	{
		public string Title { get; set; }
		public string AreaName { get; set; }
		public string Wymc { get; set; }
		public string Address { get; set; }
		public string ShortGanjiFitmentType { get; set; }
		public string SubTypeName { get; set; }
		public string ShortHouseOri { get; set; }
		public string ContentText { get; set; }
		public HouseType HouseType { get; set; } = new HouseType();
		public HouseFloor HouseFloor { get; set; } = new HouseFloor();
		public int HouseAge { get; set; }
		public decimal Price { get; set; }
		public decimal BuildArea { get; set; }
		public HouseDataType DataType { get; set; }
		public RentData RentData { get; set; } = new RentData();
		public List<HouseImage> AllImages { get; set; } = new List<HouseImage>();
	}

	public class HouseType
	{
		public int RoomCount { get; set; }
		public int OfficeCount { get; set; }
		public int ToiletCount { get; set; }
	}

	public class HouseFloor
	{
		public int ProFloor { get; set; }
		public int FloorNum { get; set; }
	}

	public class RentData
	{
		public string RentTypeString { get; set; }
		public string HouseHave { get; set; }
		public Payment Payment { get; set; } = new Payment();
	}

	public class Payment
	{
		public int Deposit { get; set; }
		public int Pay { get; set; }

		/// <summary>
		/// Deposit 1 and Pay 3 give 押1付3, the text SiteTests expects in a rent listing's payment
		/// field.
		/// </summary>
		public string To58String()
		{
			return "押" + Deposit + "付" + Pay;
		}
	}

	public class HouseImage
	{
		/// <summary>
		/// A path on this machine; HousePostBase.UploadImage reads the file from it.
		/// </summary>
		public string LocalImage { get; set; }
	}
}
