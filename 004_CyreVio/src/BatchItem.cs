/*
 * Describes one entry of a batch: a document type and ID, its old and new status, a number, an
 * amount, and a status date and time. AddItemToXMLElement writes these as attributes of a new
 * batchitem element under a given parent. PopulateItemFromXMLElement reads the same attribute
 * names back, so the two lists of names must stay in step.
 */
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
		/// Creates the element through the parent's owner document, because XmlDocument only lets a
		/// node be appended inside the document that created it.
		/// </summary>
		public void AddItemToXMLElement(XmlElement el)
		{
			XmlDocument doc = el.OwnerDocument;

			XmlElement newEl = doc.CreateElement("batchitem");

			newEl.SetAttribute("OCFType", OCFType);
			newEl.SetAttribute("OCFID", OCFID);
			// Statuses are written as decimal integers so MyConvert.ConvertStrToInt can read them
			// back.
			newEl.SetAttribute("OldStatus", OldStatus.ToString());
			newEl.SetAttribute("NewStatus", NewStatus.ToString());
			newEl.SetAttribute("HCAINumber", HCAINumber);
			// Written with a decimal point whatever the current culture.
			newEl.SetAttribute("ATotal", ATotal.ToString(System.Globalization.CultureInfo.InvariantCulture));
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
			// A missing or non-numeric status attribute becomes 0.
			OldStatus = MyConvert.ConvertStrToInt(el.GetAttribute("OldStatus"));
			NewStatus = MyConvert.ConvertStrToInt(el.GetAttribute("NewStatus"));
			HCAINumber = el.GetAttribute("HCAINumber");
			// Read with a decimal point, as it is written; an empty value gives 0.
			ATotal = el.GetAttribute("ATotal") == "" ? 0 : Convert.ToSingle(el.GetAttribute("ATotal"), System.Globalization.CultureInfo.InvariantCulture);
			StatusDate = el.GetAttribute("StatusDate");
			StatusTime = el.GetAttribute("StatusTime");
		}
		
		#endregion

		#endregion		
	}
}
