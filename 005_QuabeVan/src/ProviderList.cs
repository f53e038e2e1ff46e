/*
 * Holds one provider's registry ID and names plus a queue of ProviderRegistration entries, and
 * maps them to and from a provider XML element whose children are registration elements. Facility
 * creates and writes these objects through the same two methods. Writing empties the registration
 * queue, because each registration is dequeued as it is written. Reading adds one registration per
 * child element after any already queued.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;
namespace QuabeVan
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("C86ACE23-E503-4c17-AF8B-E0BE21836997")]
    [Serializable()]
    public class ProviderList : ProviderListInterface
    {

	    private string mHCAI_Provider_Registry_ID = null;
        public string HCAI_Provider_Registry_ID
        {
            get
            {
                return mHCAI_Provider_Registry_ID;
            }
            set
            {
                mHCAI_Provider_Registry_ID = value;
            }
	    }

        private string mProvider_Last_Name = null;
        public string Provider_Last_Name
        {
            get
            {
                return mProvider_Last_Name;
            }
            set
            {
                mProvider_Last_Name = value;
            }
        }

        private string mProvider_First_Name = null;
        public string Provider_First_Name
        {
            get
            {
                return mProvider_First_Name;
            }
            set
            {
                mProvider_First_Name = value;
            }
	    }

        /// <summary>
        /// Keeps registrations in the order they were assigned; ProviderReg is the only way in or
        /// out.
        /// </summary>
        Queue mProviderReg = new Queue();
        /// <summary>
        /// The getter dequeues and returns the oldest registration, or null once none are left, so
        /// reading it changes the object. Assigning null queues an entry that ends a reading loop
        /// early.
        /// </summary>
        public ProviderRegistration ProviderReg
        {
            get
            {
                if (mProviderReg.Count > 0)
                {
                    return mProviderReg.Dequeue() as ProviderRegistration;
                }
                else
                {
                    return null;
                }
            }
        	set
        	{
        		mProviderReg.Enqueue(value);
        	}
        }

        /// <summary>
        /// Adds an items properties to the xml document that will eventually
        /// be turned into a file-- the javascript on CreateOCF18.htm will
        /// read this file.
        /// </summary>
        /// <param name="el">The element to append this item's properties to.</param>
        public void AddItemToXMLElement(XmlElement el)
        {
		    // The element is made from the target's owner document so that AppendChild accepts it.
		    XmlDocument doc = el.OwnerDocument;
            XmlElement pEl = doc.CreateElement("provider");

            pEl.SetAttribute("HCAI_Provider_Registry_ID",HCAI_Provider_Registry_ID);
            pEl.SetAttribute("Provider_Last_Name",Provider_Last_Name);
            pEl.SetAttribute("Provider_First_Name",Provider_First_Name);

            // Draining loop: with two registrations queued, two registration children are written,
            // and ProviderReg then returns null, leaving the queue empty.
            ProviderRegistration pr = ProviderReg;
            while (pr!=null)
            {
                pr.AddItemToXMLElement(pEl);
                pr = ProviderReg;
            }

            // pEl is attached only once its registration children are in place.
            el.AppendChild(pEl);
        }

       /// <summary>
        /// Returns an XmlElement from an OCF/HCAIXMLTOOL document.
        /// </summary>
        /// <param name="el">The XmlElement to parse</param>
        public void PopulateItemFromXMLElement(XmlElement el)
        {
            // Missing attributes read as empty strings, not null.
            HCAI_Provider_Registry_ID = el.GetAttribute("HCAI_Provider_Registry_ID");
            Provider_Last_Name = el.GetAttribute("Provider_Last_Name");
            Provider_First_Name = el.GetAttribute("Provider_First_Name");
            // A leading text or comment node makes child null and no registrations are read; the
            // walk also stops at the first non-element sibling.
            XmlElement child = el.FirstChild as XmlElement;
            if (child!=null)
            {
                while (child != null)
                {
                    ProviderRegistration pr = new ProviderRegistration();
                    pr.PopulateItemFromXMLElement(child);
                    // Appends to the queue, so registrations read earlier are kept ahead of these.
                    ProviderReg = pr;
                    child = child.NextSibling as XmlElement;
                }
            }
        }
    }
}
