/*
 * Carries four message header values plus a free-text body and converts them to and from a small
 * XML document. The document is a root element holding one basicmessage element: its attributes
 * carry the header and its inner text carries AppBookString. CreateXMLDocument and ReadXMLDocument
 * must agree on these element and attribute names, since each reads only what the other writes.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace CyreVio
{
	[Guid("3E7BC9EB-C6EA-4d71-A4E4-F8322A949251")]
	[ClassInterface (ClassInterfaceType.None)]
	[Serializable]
	public class AppBook:AppBookInterface, IDataType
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
		/// Builds a fresh document on each call, and writes MessageType as decimal text so
		/// ReadXMLDocument can turn it back into an int.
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

			child.InnerText = AppBookString;
            
			doc.DocumentElement.AppendChild(child);

			return (doc);
		}
		
		#endregion

		#region ReadXMLDocument

		public virtual int ReadXMLDocument(XmlDocument doc)
		{
			int result = 0;
			
			// Expects the root's first child to be an element, as in the shape CreateXMLDocument
			// produces; the cast and the Name check rely on it.
			XmlElement el = (XmlElement)doc.DocumentElement.FirstChild;

			if (el.Name == "basicmessage")
			{
				mMessageType = MyConvert.ConvertStrToInt(el.GetAttribute("MessageType"));
				mMessageDate = el.GetAttribute("MessageDate");
				mMessageTime = el.GetAttribute("MessageTime");
				mMessageOCFType = el.GetAttribute("MessageOCFType");
			}
			else
				result = -1;

			// Runs whether or not the name matched, so the body is taken from the first child even
			// when the call returns -1.
			AppBookString = el.InnerText;

			return (result);
		}
		
		#endregion

		#region AppBookString

		/// <summary>
		/// Body text, stored as the inner text of the basicmessage element.
		/// </summary>
		public string AppBookString{get; set;}
		
		#endregion
	}
}
