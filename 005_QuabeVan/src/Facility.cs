/*
 * Holds one facility's details as string properties plus a queue of ProviderList entries, and maps
 * them to and from a facility XML element. The details travel as attributes and the providers as
 * child elements. AddItemToXMLElement reads the providers out of the queue as it writes them, so
 * afterwards the queue is empty, and a second call writes a facility with no providers.
 * PopulateItemFromXMLElement adds one ProviderList per child element after any already queued.
 * FacilityList creates facilities from a document and asks each one to write itself.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;
namespace QuabeVan
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("D7E63C6B-C477-4212-BB6E-04A5B82CE573")]
    [Serializable()]
    public class Facility : FacilityInterface
    {
        /// <summary>
        /// A 128-bit MSSQL identifier.
        /// </summary>
        private string mHCAI_Facility_Registry_ID = null;
        /// <summary>
        /// The facility name as reported by the service.  This is not the same as
        /// the name toolkit is using which may be the registry name. 
        /// </summary>
        private string mFacility_Name = null;

        #region Just details

        /// <summary>
        /// These fields start as null. After PopulateItemFromXMLElement they hold the attribute
        /// text, with an empty string for any attribute the element lacks.
        /// </summary>
        private string mAddress_Line_1 = null;
        private string mAddress_Line_2 = null;
        private string mCity = null;
        private string mProvince = null;
        private string mPostal_Code = null;
        private string mAISI_Facility_Number = null;
        private string mTelephone_Number = null;
        private string mAuthorizing_Officer_First_Name = null;
        private string mAuthorizing_Officer_Last_Name = null;
        private string mAuthorizing_Officer_Title = null;
        /// <summary>
        /// Held as text rather than bool; whatever string is set is written back unchanged.
        /// </summary>
        private string mLock_Payable_Flag = null;    

        #endregion

        public string HCAI_Facility_Registry_ID 
        {
            get
            {
                return mHCAI_Facility_Registry_ID;
            }
            set
            {
                mHCAI_Facility_Registry_ID = value;
            }
	    }
        public string Facility_Name
        {
            get
            {
                return mFacility_Name;
            }
            set
            {
                mFacility_Name = value;
            }
        }
        public string Address_Line_1 
        {
            get
            {
                return mAddress_Line_1;
            }
            set
            {
                mAddress_Line_1 = value;
            }
	    }
        public string Address_Line_2 
        {
            get
            {
                return mAddress_Line_2;
            }
            set
            {
                mAddress_Line_2 = value;
            }
	    }
        public string City 
        {
            get
            {
                return mCity;
            }
            set
            {
                mCity = value;
            }
	    }
        public string Province 
        {
            get
            {
                return mProvince;
            }
            set
            {
                mProvince = value;
            }
	    }
        public string Postal_Code 
        {
            get
            {
                return mPostal_Code;
            }
            set
            {
                mPostal_Code = value;
            }
	    }
        public string AISI_Facility_Number 
        {
            get
            {
                return mAISI_Facility_Number;
            }
            set
            {
                mAISI_Facility_Number = value;
            }
        }
        public string Telephone_Number
        {
            get
            {
                return mTelephone_Number;
            }
            set
            {
                mTelephone_Number = value;
            }
	    }
        public string Authorizing_Officer_First_Name 
        {
            get
            {
                return mAuthorizing_Officer_First_Name;
            }
            set
            {
                mAuthorizing_Officer_First_Name = value;
            }
	    }
        public string Authorizing_Officer_Last_Name 
        {
            get
            {
                return mAuthorizing_Officer_Last_Name;
            }
            set
            {
                mAuthorizing_Officer_Last_Name = value;
            }
        }
        public string Authorizing_Officer_Title 
        {
            get
            {
                return mAuthorizing_Officer_Title;
            }
            set
            {
                mAuthorizing_Officer_Title = value;
            }
	    }
        public string Lock_Payable_Flag
        {
            get
            {
                return mLock_Payable_Flag;
            }
            set
            {
                mLock_Payable_Flag = value;
            }
	    }

        /// <summary>
        /// Holds the facility's providers in arrival order; the Providers property is the only way
        /// in or out.
        /// </summary>
        Queue mProviders = new Queue();
	    /// <summary>
	    /// The getter removes and returns the oldest entry, or null when none are left, and the
	    /// setter appends one. Reading Providers therefore changes the facility, and assigning null
	    /// queues an entry that ends a reading loop early.
	    /// </summary>
	    public ProviderList Providers
        {
            get
            {
                if (mProviders.Count > 0)
                {
                    return mProviders.Dequeue() as ProviderList;
                }
                else
                {
                    return null;
                }
            }
        	set
        	{
        		mProviders.Enqueue(value);
        	}
        }
    
        /// <summary>
        /// Adds an items properties to the xml document that will eventually
        /// be turned into a file-- the javascript on FacilityList.htm will
        /// read this file.
        /// </summary>
        /// <param name="el">The element to append this facility to.</param>
        public void AddItemToXMLElement(XmlElement el)
        {
        	// The new element is created from the target's owner document, because AppendChild
        	// refuses nodes created by a different document.
        	XmlDocument doc = el.OwnerDocument;
	        XmlElement fac = doc.CreateElement("facility");
	
	        fac.SetAttribute("HCAI_Facility_Registry_ID",HCAI_Facility_Registry_ID);
            fac.SetAttribute("Facility_Name",Facility_Name);
            fac.SetAttribute("Address_Line_1",Address_Line_1);
            fac.SetAttribute("Address_Line_2",Address_Line_2);
            fac.SetAttribute("City",City);
            fac.SetAttribute("Province",Province);
            fac.SetAttribute("Postal_Code",Postal_Code);
            fac.SetAttribute("AISI_Facility_Number",AISI_Facility_Number);
            fac.SetAttribute("Telephone_Number",Telephone_Number);
            fac.SetAttribute("Authorizing_Officer_First_Name",Authorizing_Officer_First_Name);
            fac.SetAttribute("Authorizing_Officer_Last_Name",Authorizing_Officer_Last_Name);
            fac.SetAttribute("Authorizing_Officer_Title",Authorizing_Officer_Title);
            fac.SetAttribute("Lock_Payable_Flag",Lock_Payable_Flag);

            // Each read of Providers dequeues the next list, which writes its own provider element
            // inside fac, until null comes back. With three lists queued, three provider children
            // are written and the queue ends empty.
            ProviderList p = Providers;
            while (p!=null)
            {
              p.AddItemToXMLElement(fac);
              p = Providers;
            }

            // fac is attached only after its children are filled, so el gains one complete
            // facility element.
            el.AppendChild(fac);

        }

        
        /// <summary>
        /// Returns an XmlElement from an OCF/HCAIXMLTOOL document.
        /// </summary>
        /// <param name="el">The XmlElement to parse</param>
        public void PopulateItemFromXMLElement(XmlElement el)
        {
                // GetAttribute returns an empty string for a missing attribute, so absent details
                // become empty strings, not null.
                HCAI_Facility_Registry_ID = el.GetAttribute("HCAI_Facility_Registry_ID");
                Facility_Name = el.GetAttribute("Facility_Name");
                Address_Line_1 = el.GetAttribute("Address_Line_1");
                Address_Line_2 = el.GetAttribute("Address_Line_2");
                City = el.GetAttribute("City");
                Province = el.GetAttribute("Province");
                Postal_Code = el.GetAttribute("Postal_Code");
                AISI_Facility_Number = el.GetAttribute("AISI_Facility_Number");
                Telephone_Number = el.GetAttribute("Telephone_Number");
                Authorizing_Officer_First_Name = el.GetAttribute("Authorizing_Officer_First_Name");
                Authorizing_Officer_Last_Name = el.GetAttribute("Authorizing_Officer_Last_Name");
                Authorizing_Officer_Title = el.GetAttribute("Authorizing_Officer_Title");
                Lock_Payable_Flag = el.GetAttribute("Lock_Payable_Flag");
            // If the first child node is text or a comment, the as cast gives null and no
            // providers are read. The walk below likewise stops at the first sibling that is not
            // an element.
            XmlElement child = el.FirstChild as XmlElement;
            if (child!=null)
            {
                while (child != null)
                {
                    ProviderList p = new ProviderList();
                    p.PopulateItemFromXMLElement(child);
                    // Assigning Providers appends rather than replaces, so populating the same
                    // facility twice leaves every provider queued twice.
                    Providers = p;
                    child = child.NextSibling as XmlElement;
                }
            }
        }
    }
}
