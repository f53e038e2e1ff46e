/*
 * Carries a message header and a fixed-size array of Facility objects, serialized as a root
 * element holding a basicmessage header followed by one facility element per filled slot. The
 * Count written in the header sizes the array when the document is read back, and facilities then
 * fill slots 0, 1, 2 and so on in document order. Indexed access goes through GetFacility and
 * SetFacility, which ignore any index outside 0..Count-1. ReadXMLDocument returns 0 on success and
 * -1 for a missing header. It returns -2 when a later element is not a facility, and that -2
 * replaces an earlier -1.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Data.SqlClient;
using CyreVio;
namespace QuabeVan
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("DF195A5D-88F8-4ebe-AD02-2CC4CEFDE7CD")]
    [Serializable()]
    public class FacilityList : FacilityListInterface,IDataType
    {
        /// <summary>
        /// Null until the size constructor or the Count setter creates it; slots not yet set stay
        /// null.
        /// </summary>
        Facility[] mFacilities;
        int mCount = 0;
        int mMessageType = 0;
        string mMessageDate;
        string mMessageTime;
        string mMessageOCFType;

        public FacilityList()
        {            
        }
        /// <summary>
        /// A size of zero or less leaves the array null and Count at 0, so no facility can be
        /// stored until Count is set.
        /// </summary>
        public FacilityList(int size)
        {
            if (size>0)
            {
                mCount = size;
                mFacilities = new Facility[size];
            }
        }

        /// <summary>
        /// The setter resizes the array to Count, keeping the facilities already set.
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
                // Math.Max keeps a negative Count away from Array.Resize, which throws on a
                // negative size. The array becomes empty while mCount keeps the negative value, so
                // every index check then fails. Example: setting Count to 3 on a two-slot array
                // keeps slots 0 and 1 and adds a null slot 2.
                Array.Resize(ref mFacilities, Math.Max(value, 0));
            }
        }
        public Facility GetFacility(int num)
        {
            // An out-of-range index returns null instead of throwing, the same value an unset slot
            // gives, so callers cannot tell the two apart.
            if (num >= 0 && num< mCount)
            {
	            return mFacilities[num];
            }
            else
            {
	            return null;
            }
        }
        public void SetFacility(Facility f, int num)
        {
            // An index outside 0..Count-1 is dropped without notice.
            if (num >= 0 && num < mCount)
            {
                mFacilities[num] = f;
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
            // The header's Count is the array size, not the number of facility elements. With
            // Count 3 and slot 1 empty, the header says 3 but only two facility elements follow.
            el.SetAttribute("Count",Count.ToString());
            
            doc.DocumentElement.AppendChild(el);       
             int i;
            // An empty slot writes no facility element.
            for (i=0;i<Count;i++)
            {
                Facility f = GetFacility(i);
                if (f != null)
                    f.AddItemToXMLElement(doc.DocumentElement);
            }
            return doc;
        }

        public virtual int ReadXMLDocument(XmlDocument doc)
        {
            int response = 0;
            int ctr = 0;
            // SelectSingleNode with "*" picks the first element child and skips any text or
            // comment nodes before it.
            XmlElement el = doc.DocumentElement.SelectSingleNode("*") as XmlElement;
            if (el != null && el.Name == "basicmessage")
            {
        	    mMessageType = System.Convert.ToInt32(el.GetAttribute("MessageType"));
        	    mMessageDate = el.GetAttribute("MessageDate");
        	    mMessageTime = el.GetAttribute("MessageTime");
        	    mMessageOCFType = el.GetAttribute("MessageOCFType");
                // Going through the Count setter resizes the array. The next line then replaces it
                // with a new empty array of the same size, so facilities held before the read are
                // dropped.
                Count = System.Convert.ToInt32(el.GetAttribute("Count"));
                mFacilities = new Facility[Count];
            }
            else
            {
                response = -1;
            }
            // When the header is missing, parsing still goes on from the next element, and the
            // facilities are dropped, as Count is 0.
            el = el == null ? null : el.SelectSingleNode("following-sibling::*") as XmlElement;
            while(el!=null)
            {        
                if(el.Name=="facility")
                {
                    Facility f = new Facility();
                    f.PopulateItemFromXMLElement(el);
                    // Facilities fill slots in document order. Once ctr reaches Count, later
                    // facility elements are still parsed but SetFacility discards them. Example: a
                    // header Count of 2 with three facility elements keeps the first two.
                    SetFacility(f,ctr);
                    ctr+=1;
                }
                else
                {
                    // An unexpected element sets -2 but does not stop the walk, so facilities
                    // after it are still read.
                    response = -2;
                }
                el = el.SelectSingleNode("following-sibling::*") as XmlElement;
            }
            
            return response;
        }
        #endregion
    }
}
