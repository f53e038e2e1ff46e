using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace CyreVio
{
	[Guid("BE0E12A0-6002-4f40-A96B-3448353D213C")]
	[ClassInterface (ClassInterfaceType.None)]
	[Serializable]    
	public class BatchItem: BatchItemInterface
	{
		#region Fields

		#region OCFType

		public string OCFType{get; set;}
		
		#endregion

		#region OCFID

		public string OCFID{get; set;}
		
		#endregion

		#region OldStatus

		public int OldStatus{get; set;}
		
		#endregion

		#region NewStatus

		public int NewStatus{get; set;}
		
		#endregion

		#region HCAINumber

		public string HCAINumber{get; set;}
		
		#endregion

		#region ATotal
	
		public float ATotal { get; set; }

		#endregion

		#region StatusDate
		
		public string StatusDate{get; set;}
		
		#endregion

		#region StatusTime

		public string StatusTime{get; set;}
		
		#endregion

		#endregion

		#region Constructors

		public BatchItem()
		{
		}
		
		#endregion

		#region Methods

		#region AddItemToXMLElement

		/// <summary>
		/// The new element is created in el's owner document and appended as a child of el.
		/// </summary>
		public void AddItemToXMLElement(XmlElement el)
		{
			XmlDocument doc = el.OwnerDocument;

			XmlElement newEl = doc.CreateElement("batchitem");

			newEl.SetAttribute("OCFType", OCFType);
			newEl.SetAttribute("OCFID", OCFID);
			newEl.SetAttribute("OldStatus", OldStatus.ToString());
			newEl.SetAttribute("NewStatus", NewStatus.ToString());
			newEl.SetAttribute("HCAINumber", HCAINumber);
			// ToString uses the current culture for the decimal separator.
			newEl.SetAttribute("ATotal", ATotal.ToString());
			newEl.SetAttribute("StatusDate", StatusDate);
			newEl.SetAttribute("StatusTime", StatusTime);

			el.AppendChild(newEl);
		}
		
		#endregion

		#region PopulateItemFromXMLElement

		public void PopulateItemFromXMLElement(XmlElement el)
		{
			OCFType = el.GetAttribute("OCFType");
			OCFID = el.GetAttribute("OCFID");
			OldStatus = MyConvert.ConvertStrToInt(el.GetAttribute("OldStatus"));
			NewStatus = MyConvert.ConvertStrToInt(el.GetAttribute("NewStatus"));
			HCAINumber = el.GetAttribute("HCAINumber");
			// Unlike the other numeric fields, this does not go through MyConvert, so an empty or
			// non-numeric value throws instead of giving 0.
			ATotal = Convert.ToSingle(el.GetAttribute("ATotal"));
			StatusDate = el.GetAttribute("StatusDate");
			StatusTime = el.GetAttribute("StatusTime");
		}
		
		#endregion

		#endregion		
	}
}
