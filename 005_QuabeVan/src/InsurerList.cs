/*
 * Carries a message header and a fixed-size array of Insurer objects, written as a root element
 * holding a basicmessage header with a Count attribute, then one insurer element per non-null
 * slot. Each Insurer writes and reads its own element, while this class only sizes the array and
 * orders the slots. Reading takes the array size from the header's Count and fills slots in
 * document order. It returns 0, -1 for a missing header, or -2 when an element other than insurer
 * follows, and the -2 overrides the -1.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Data.SqlClient;
using CyreVio;
namespace QuabeVan
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("347DA378-EA75-4261-832B-7B91DBD725BA")]
    [Serializable()]
    public class InsurerList : InsurerListInterface,IDataType
    {
        /// <summary>
        /// Null until the size constructor or the Count setter creates it; unset slots stay null.
        /// </summary>
        Insurer[] mInsurers;
        int mCount = 0;
        int mMessageType = 0;
        string mMessageDate;
        string mMessageTime;
        string mMessageOCFType;

        public InsurerList()
        {            
        }
        /// <summary>
        /// A size of zero or less leaves the array null, so every later SetInsurer is ignored
        /// until Count is set.
        /// </summary>
        public InsurerList(int size)
        {
            if (size>0)
            {
                mCount = size;
                mInsurers = new Insurer[size];
            }
        }

        /// <summary>
        /// Setting Count resizes the array, keeping the insurers already set.
        /// </summary>
        public int Count 
        {
            get
            {
                return mCount;
            }
            set
            {
                mCount = value;
                // A negative Count is clamped to an empty array for Array.Resize, while mCount
                // keeps the negative value, so no index passes the checks below. Example: raising
                // Count from 2 to 4 keeps slots 0 and 1 and adds two null slots.
                Array.Resize(ref mInsurers, Math.Max(value, 0));
            }
        }
        public Insurer GetInsurer(int num)
        {
            // Returns null both for an index outside 0..Count-1 and for an unset slot.
            if (num >= 0 && num< mCount)
            {
	            return mInsurers[num];
            }
            else
            {
	            return null;
            }
        }
        public void SetInsurer(Insurer ns, int num)
        {
            // An index outside 0..Count-1 is ignored without notice.
            if (num >= 0 && num < mCount)
            {
                mInsurers[num] = ns;
            }
        }

        #region Basic Message stuff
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
            // Written as the array size, so it can exceed the number of insurer elements when some
            // slots are null.
            el.SetAttribute("Count",Count.ToString());
            
            doc.DocumentElement.AppendChild(el);       
            int i;
            // An empty slot writes no insurer element.
            for (i=0;i<Count;i++)
            {
                Insurer ni = GetInsurer(i);
                if (ni != null)
                    ni.AddItemToXMLElement(doc.DocumentElement);
            }
            return doc;
        }

        public virtual int ReadXMLDocument(XmlDocument doc)
        {
            int response = 0;
            int ctr = 0;
            // Takes the first element child, skipping any leading text or comment nodes.
            XmlElement el = doc.DocumentElement.SelectSingleNode("*") as XmlElement;
            if (el != null && el.Name == "basicmessage")
            {
        	    // These go through the public setters, which only store into the same fields, so
        	    // the result is the same as assigning the fields directly.
        	    this.MessageType = System.Convert.ToInt32(el.GetAttribute("MessageType"));
        	    MessageDate = el.GetAttribute("MessageDate");
        	    MessageTime = el.GetAttribute("MessageTime");
        	    MessageOCFType = el.GetAttribute("MessageOCFType");
                // A missing or non-numeric Count throws FormatException here, after the four
                // header values above have already been stored.
                Count = System.Convert.ToInt32(el.GetAttribute("Count"));
                // A new empty array of Count slots replaces the resized one, so insurers held
                // before the read are discarded.
                mInsurers = new Insurer[Count];
            }
            else
            {
                response = -1;
            }
            // Parsing goes on even without a header; the insurers are then dropped, as Count is 0.
            el = el == null ? null : el.SelectSingleNode("following-sibling::*") as XmlElement;
            while(el!=null)
            {        
                if(el.Name=="insurer")
                {
                    Insurer nsi = new Insurer();
                    nsi.PopulateItemFromXMLElement(el);
                    // Slots fill in document order; insurer elements beyond Count are parsed and
                    // then discarded by SetInsurer. Example: header Count 1 with two insurer
                    // elements keeps only the first.
                    SetInsurer(nsi,ctr);
                    ctr+=1;
                }
                else
                {
                    // Marks the result but keeps walking, so insurer elements after an unexpected
                    // one are still read.
                    response = -2;
                }
                el = el.SelectSingleNode("following-sibling::*") as XmlElement;
            }
            
            return response;
        }
        #endregion
    }
}
