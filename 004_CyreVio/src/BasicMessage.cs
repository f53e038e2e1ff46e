/*
 * Holds the four header values shared by the message classes and round-trips them through an XML
 * document: a root element with a single basicmessage child that carries them as attributes.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace CyreVio
{
	[Guid("BF07D404-6E15-439d-A34C-39BE058B5A13")]
	[ClassInterface (ClassInterfaceType.None)]
	[Serializable]
	public class BasicMessage:IDataType
	{
		#region Properties

		private int mMessageType;
		private string mMessageDate;
		private string mMessageTime;
		private string mMessageOCFType;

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

		/// <summary>
		/// Builds a new document on each call; the element has attributes only and no inner text.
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

		/// <summary>
		/// Returns 0 when the root's first child is a basicmessage element, and -1 otherwise; in
		/// that case the fields keep their earlier values.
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
	}
}
