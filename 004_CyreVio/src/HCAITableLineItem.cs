/*
 * Represents one table row with document, client and amount fields, and keeps a parsed DateTime in
 * step with its StatusDate and StatusTime strings for date sorting. The COM interface declares
 * every member with a fixed dispatch ID. AddItemToXMLDocument and PopulateLineItem work by
 * reflection over the public properties, so each property name doubles as an XML attribute name. A
 * property added to the class is therefore written automatically, and read back if it is a string,
 * int, long or float.
 */
using System;
using System.Reflection;
using System.Xml;
using System.Runtime.InteropServices;
using System.Globalization;

namespace CyreVio
{
	#region Guid Section

	#region DefaultInterface

	//
	//This declaration is required to avoid issues calling the COM object
	//from a COM Application.
	//

	[Guid("215764C3-D28A-4e6b-87AE-37B330C3B46B")]
	public interface HCAITableLineItemInterface
	{
		#region Properties

		#region OCFType

		/// <summary>
		/// Dispatch IDs rise by one from 0x60020000 in declaration order, properties first and then
		/// the two methods.
		/// </summary>
		[DispId(0x60020000)]
		string OCFType
		{
			get;
			set;
		}

		#endregion
	
		#region OCFID
		
		[DispId(0x60020001)]
		string OCFID
		{
			get;
			set;
		}
		
		#endregion
		
		#region OCFStatus
		
		[DispId(0x60020002)]
		int OCFStatus
		{
			get;
			set;
		}
		
		#endregion

		#region StatusDate

		[DispId(0x60020003)]
		string StatusDate
		{
			get;
			set;
		}
	
		#endregion
		
		#region StatusTime
		
		[DispId(0x60020004)]
		string StatusTime
		{
			get;
			set;
		}
		
		#endregion
		
		#region client_id
		
		[DispId(0x60020005)]
		int client_id
		{
			get;
			set;
		}
	
		#endregion
		
		#region last_name
		
		[DispId(0x60020006)]
		string last_name
		{
			get;
			set;
		}
	
		#endregion
		
		#region first_name
		
		[DispId(0x60020007)]
		string first_name
		{
			get;
			set;
		}

		#endregion

		#region CaseID

		[DispId(0x60020008)]
		string CaseID
		{
			get;
			set;
		}

		#endregion

		#region MVAAFirstName

		[DispId(0x60020009)]
		string MVAAFirstName
		{
			get;
			set;
		}

		#endregion

		#region MVAALastName

		[DispId(0x6002000A)]
		string MVAALastName
		{
			get;
			set;
		}

		#endregion

		#region MVAInsName

		[DispId(0x6002000B)]
		string MVAInsName
		{
			get;
			set;
		}

		#endregion

		#region Total

		[DispId(0x6002000C)]
		float Total
		{
			get;
			set;
		}

		#endregion

		#region InvoiceVersion

		[DispId(0x6002000D)]
		string InvoiceVersion
		{
			get;
			set;
		}

		#endregion

		#region ATotal

		[DispId(0x6002000E)]
		float ATotal
		{
			get;
			set;
		}

		#endregion

		#region PlanNo

		[DispId(0x6002000F)]
		int PlanNo
		{
			get;
			set;
		}

		#endregion

		#region NumberOfDays

		[DispId(0x60020010)]
		int NumberOfDays
		{
			get;
			set;
		}

		#endregion

		#endregion

		#region Methods

		#region AddItemToXMLDocument

		[DispId(0x60020011)]
		void AddItemToXMLDocument(XmlDocument doc);

		#endregion

		#region PopulateLineItem

		[DispId(0x60020012)]
		void PopulateLineItem(XmlElement el);

		#endregion

		#endregion
	}

	#endregion
	
	#endregion

	/// <summary>
	/// With ClassInterfaceType.None the class exposes no class interface of its own, so COM callers
	/// use HCAITableLineItemInterface.
	/// </summary>
	[Guid("215764C3-D28A-4e6b-87AE-37B330C3B46B")]
	[ClassInterface (ClassInterfaceType.None)]
	[Serializable]
	public class HCAITableLineItem : HCAITableLineItemInterface
	{
		public string OCFType { get; set; }
		public string OCFID { get; set; }
		public int OCFStatus { get; set; }

		private string mStatusDate;
		public string StatusDate
		{
			get
			{
				return mStatusDate;
			}
			set
			{
				mStatusDate = value;
				// Recomputes the combined value only once both parts are non-empty, so the two
				// properties can be set in either order.
				if (StatusTime != null && StatusTime.Length > 0)
					SetDateTime(value, StatusTime);
			}
		}

		private string mStatusTime;
		public string StatusTime
		{
			get
			{
				return mStatusTime;
			}
			set
			{
				mStatusTime = value;
				if (StatusDate != null && StatusDate.Length > 0)
					SetDateTime(StatusDate, value);
			}
		}

		/// <summary>
		/// Stays at DateTime.MinValue until both parts are set, which places such a row last in a
		/// newest-first group list.
		/// </summary>
		private DateTime mDateTime;

		public int client_id { get; set; }
		public string last_name { get; set; }
		public string first_name { get; set; }
		public string CaseID { get; set; }
		public string MVAAFirstName { get; set; }
		public string MVAALastName { get; set; }
		public string MVAInsName { get; set; }
		public float Total { get; set; }
		public string InvoiceVersion { get; set; }
		public float ATotal { get; set; }
		public int PlanNo { get; set; }
        public int NumberOfDays { get; set; }

        /// <summary>
        /// Fixes how the date separator and the AM/PM designator are read, whatever the machine's
        /// culture.
        /// </summary>
        private CultureInfo enUS = new CultureInfo("en-US");

		#region HCAITableLineItem Constructors

		public HCAITableLineItem()
		{
		}

		#endregion

		#region HCAITableLineItem Public Methods

		public DateTime CombinedDataTime
		{
			get
			{
				return (mDateTime);
			}
		}
				
		/// <summary>
		/// Parses the current StatusDate and StatusTime properties, which the setters assign before
		/// calling in, against DateFormat plus TimeFormat. Text that doesn't match, such as a
		/// 24-hour time with no AM/PM, falls back to the current time.
		/// </summary>
		public void SetDateTime(string date, string time)
		{
			try
			{
				mDateTime = DateTime.ParseExact(StatusDate + " " + StatusTime, HCAITableInfo.DateFormat + " " + HCAITableInfo.TimeFormat, enUS, DateTimeStyles.None);
			}
			catch
			{
				mDateTime = DateTime.Now;
			}

		}

		/// <summary>
		/// Writes every public property as an attribute of a new lineitem element, with null
		/// written as an empty string. Read-only CombinedDataTime is written too, and numbers and
		/// dates are formatted with the current culture.
		/// </summary>
		public void AddItemToXMLDocument(XmlDocument doc)
		{
			XmlElement el = doc.CreateElement("lineitem");

			Type classType = typeof(HCAITableLineItem);
			PropertyInfo[] propArr = classType.GetProperties();
			foreach (PropertyInfo property in propArr)
			{
				Object value = property.GetValue(this, null);
				if (value != null)
				{
					el.SetAttribute(property.Name, value.ToString());
				}
				else
				{
					el.SetAttribute(property.Name, "");
				}
			}

			// If the document has no root, the element is not appended to it.
			if (doc.DocumentElement != null)
			{
				doc.DocumentElement.AppendChild(el);
			}
		}
		
		/// <summary>
		/// For each public property, reads the attribute of the same name and converts it by the
		/// property's type; a missing attribute gives an empty string or 0. CombinedDataTime
		/// matches no branch, so it is skipped and rebuilt through the StatusDate and StatusTime
		/// setters instead.
		/// </summary>
		public void PopulateLineItem(XmlElement el)
		{
			Type classType = typeof(HCAITableLineItem);
			PropertyInfo[] propArr = classType.GetProperties();
			foreach (PropertyInfo property in propArr)
			{
				string val = el.GetAttribute(property.Name);

				if (property.PropertyType == typeof(String))
				{
					property.SetValue(this, val, null);
				}
				else if (property.PropertyType == typeof(int))
				{
					int intValue;
					try
					{
						intValue = MyConvert.ConvertStrToInt(val);
					}
					catch
					{
						intValue = 0;
					}
					property.SetValue(this, intValue, null);
				}
				else if (property.PropertyType == typeof(long))
				{
					long longValue;
					try
					{
						longValue = MyConvert.ConvertStrToLong(val);
					}
					catch
					{
						longValue = 0;
					}
					property.SetValue(this, longValue, null);
				}
				else if (property.PropertyType == typeof(float))
				{
					float floatValue;
					try
					{
						// ConvertStrToFloat parses with the current culture, matching how
						// AddItemToXMLDocument wrote the value.
						floatValue = MyConvert.ConvertStrToFloat(val);
					}
					catch
					{
						floatValue = (float)0.0;
					}
					property.SetValue(this, floatValue, null);
				}
			}
		}
		
		#endregion
	}
}
