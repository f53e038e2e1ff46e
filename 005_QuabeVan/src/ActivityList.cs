/*
 * Carries a message header (type, date, time and OCF type) and a queue of Activity objects, and
 * converts the header to and from an XML document shaped as root holding one basicmessage element.
 * Activities go in by assigning the Activities property. They come out in the same order by
 * reading it: each read removes one, and null marks the end. Count is a separate stored number
 * that the queue never updates, and only the header takes part in the XML round trip.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;
using System.Data.SqlClient;
using CyreVio;
namespace QuabeVan
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("007E061F-12E0-4c5e-9B8E-AF97D5AADD5C")]
    [Serializable()]
    public class ActivityList : ActivityListInterface,IDataType
    {
        /// <summary>
        /// First in, first out, so activities leave in the order they were assigned.
        /// </summary>
        Queue mActivities = new Queue();
        
        /// <summary>
        /// Only callers set this; enqueuing or dequeuing never changes it, so it can differ from
        /// how many activities are queued.
        /// </summary>
        int mCount = 0;
	    public int Count
        {
            get
            {
                return mCount;
            }
            set
            {
                mCount = value;
            }
	    }

        /// <summary>
        /// Reading is destructive: each get returns and removes the oldest queued activity, and
        /// returns null once the queue is empty, so a reader loops until null.
        /// </summary>
        public Activity Activities
        {
            get
            {
                if (mActivities.Count > 0)
                {
                    return mActivities.Dequeue() as Activity;
                }
                else
                {
                    return null;
                }
            }
	        // Assigning null queues a null entry, which a reader will take as the end of the list.
	        set
	        {
        		mActivities.Enqueue(value);
	        }
        }

        #region BasicMessage
        int mMessageType = 0;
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

	    string mMessageDate;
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

	    string mMessageTime;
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

        string mMessageOCFType;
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
        /// Builds a new root element holding one basicmessage element with the four header values
        /// as attributes, MessageType in its decimal text; queued activities are not written.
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
        /// Reads the header back from the first child of the document element and returns 0, or -1
        /// when that child is not named basicmessage, leaving every field unchanged.
        /// </summary>
        public virtual int ReadXMLDocument(XmlDocument doc)
        {
            int response = 0;
            // The document must have a document element whose first child node is an element; a
            // text or comment node there gives null.
            XmlElement el = doc.DocumentElement.FirstChild as XmlElement;
            if (el.Name == "basicmessage")
            {
        	    // GetAttribute returns an empty string for a missing attribute, and
        	    // Convert.ToInt32 rejects that with a FormatException before the other three
        	    // fields are read.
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

        #endregion
    }
}
