/*
 * Holds the same four header values as the other message classes, plus a document type, an ID and
 * an old and new status. CreateXMLDocument and ReadXMLDocument move only the header, using the
 * root and basicmessage element shape. OCFType, OCFID, OldStatus and NewStatus are never written
 * to or read from the document, so callers set and read them directly.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace CyreVio
{
	[Guid("C58D34BB-2038-4dba-8E91-D18F98D5E2BA")]
	[ClassInterface (ClassInterfaceType.None)]
	[Serializable]
	public class DocStatusChange:DocStatusChangeInterface, IDataType
	{
		#region MessageType

		private int mMessageType;

		public int MessageType
		{
			get
			{
				return (mMessageType);
			}
			set
			{
				mMessageType = value;
			}
		}

		#endregion

		#region MessageDate

		private string mMessageDate;

		public string MessageDate
		{
			get
			{
				return (mMessageDate);
			}
			set
			{
				mMessageDate = value;
			}
		}
		
		#endregion

		#region MessageTime

		private string mMessageTime;

		public string MessageTime
		{
			get
			{
				return (mMessageTime);
			}
			set
			{
				mMessageTime = value;
			}
		}
		
		#endregion

		#region MessageOCFType

		private string mMessageOCFType;

		public string MessageOCFType
		{
			get
			{
				return (mMessageOCFType);
			}
			set
			{
				mMessageOCFType = value;
			}
		}

		#endregion

		#region CreateXMLDocument

		/// <summary>
		/// Builds a fresh document on each call, with the header as attributes of the basicmessage
		/// element.
		/// </summary>
		public virtual XmlDocument CreateXMLDocument()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("root");
			doc.AppendChild(root);

			XmlElement child = doc.CreateElement("basicmessage");
			child.SetAttribute("MessageType", MessageType.ToString());
			child.SetAttribute("MessageDate", MessageDate);
			child.SetAttribute("MessageTime", MessageTime);
			child.SetAttribute("MessageOCFType", MessageOCFType);

			doc.DocumentElement.AppendChild(child);
			return (doc);
		}
		
		#endregion

		#region ReadXMLDocument

		/// <summary>
		/// Returns 0 when the root's first child is named basicmessage, and -1 otherwise, leaving
		/// the fields unchanged in that case.
		/// </summary>
		public virtual int ReadXMLDocument(XmlDocument doc)
		{
			int result = 0;
			
			XmlElement el = (XmlElement)doc.DocumentElement.FirstChild;

			if (el.Name == "basicmessage")
			{
				// A missing or non-numeric MessageType attribute reads as 0.
				mMessageType = MyConvert.ConvertStrToInt(el.GetAttribute("MessageType"));
				mMessageDate = el.GetAttribute("MessageDate");
				mMessageTime = el.GetAttribute("MessageTime");
				mMessageOCFType = el.GetAttribute("MessageOCFType");
			}
			else
				result = -1;

			return (result);
		}
		
		#endregion

		#region OCFType

		/// <summary>
		/// Set and read only by callers; neither XML method touches this or the three properties
		/// after it.
		/// </summary>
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
	}
}
