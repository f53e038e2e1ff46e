using System;
using CyreVio;

namespace QuabeVan
{
	/// <summary>
	/// What HCAIModule tells the map after an HCAI call: the document, the status HCAI's answer
	/// gives it, and when (in the map's date and time formats).
	/// </summary>
	public class OCFMapReturnType
	{
		public string HCAI_Document_Number { get; set; }
		public long OCFID { get; set; }
		public string OCFType { get; set; }
		public HCAIStatus New_HCAI_Status { get; set; }
		/// <summary>The approved total; below 0 leaves the map's total as it is.</summary>
		public float ATotal { get; set; }
		public string StatusDate { get; set; }
		public string StatusTime { get; set; }

		public OCFMapReturnType()
		{
			ATotal = -1;
		}
	}
}
