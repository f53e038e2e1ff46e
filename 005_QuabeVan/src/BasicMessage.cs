/*
 * Holds the four header values used across the message classes and converts them to and from a
 * document made of a root element holding one basicmessage element. CreateXMLDocument writes the
 * fields as attributes and ReadXMLDocument reads them back, so a document produced by one loads
 * into the other with the same non-null values. MessageType travels as its decimal text.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using CyreVio;
namespace QuabeVan
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("A5E0F4A2-5740-4d29-992C-31C6D0087E81")]
    [Serializable()]
    public class BasicMessage : IDataType
    {
        private int mMessageType = 0;
        public int MessageType 
        {
            get
            {
                return mMessageType;
            }
            set
            {
                mMessageType = value;
            }
        }
	    private string mMessageDate;
        public string MessageDate 
        {
            get
            {
                return mMessageDate;
            }
            set
            {
                mMessageDate = value;
            }
        }
	    private string mMessageTime;
        public string MessageTime
        {
            get
            {
                return mMessageTime;
            }
            set
            {
                mMessageTime = value;
            }
        }
	    private string mMessageOCFType;
        public string MessageOCFType
        {
            get
            {
                return mMessageOCFType;
            }
            set
            {
                mMessageOCFType = value;
            }
        }

        /// <summary>
        /// Each call returns a new document; the object keeps no reference to it, so later changes
        /// to the fields do not reach a document already built.
        /// </summary>
        public virtual XmlDocument CreateXMLDocument()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement el = doc.CreateElement("root");
            doc.AppendChild(el);
            el = doc.CreateElement("basicmessage");
            el.SetAttribute("MessageType",this.MessageType.ToString());
            el.SetAttribute("MessageDate",MessageDate);
            el.SetAttribute("MessageTime",MessageTime);
            el.SetAttribute("MessageOCFType",MessageOCFType);
            
            doc.DocumentElement.AppendChild(el);                
            return doc;
        }

        /// <summary>
        /// Only the first child of the document element is examined, and any siblings after it are
        /// ignored. A first child not named basicmessage gives -1 and no field changes.
        /// </summary>
        public virtual int ReadXMLDocument(XmlDocument doc)
        {
            int response = 0;
            XmlElement el = doc.DocumentElement.FirstChild as XmlElement;
            if (el.Name == "basicmessage")
            {
        	    // A header without a MessageType attribute gives an empty string here, and
        	    // Convert.ToInt32 throws FormatException before any field is assigned.
        	    mMessageType = System.Convert.ToInt32(el.GetAttribute("MessageType"));
        	    mMessageDate = el.GetAttribute("MessageDate");
        	    mMessageTime = el.GetAttribute("MessageTime");
        	    mMessageOCFType = el.GetAttribute("MessageOCFType");
            }
            else
            {
                response = -1;
            }
            return response;
        }
    }
}
