/*
 * Declares the common message base: a type code, date and time strings, an OCF type, and
 * conversion to and from a System.Xml.XmlDocument, with reading returning an int.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	[Guid("5AF43862-1D41-48a6-AA3E-1CE108BDE42A")]
	public interface IDataType
	{
		[DispId(5000)]
		int MessageType
		{
			get;set;
		}

		[DispId(5001)]
		string MessageDate
		{
			get;set;
		}

		[DispId(5002)]
		string MessageTime
		{
			get;set;
		}

		[DispId(5003)]
		string MessageOCFType
		{
			get;set;
		}

		[DispId(5004)]
		System.Xml.XmlDocument CreateXMLDocument();

		[DispId(5005)]
		int ReadXMLDocument(System.Xml.XmlDocument doc);
	}
}
