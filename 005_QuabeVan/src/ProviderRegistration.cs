using System;
using System.Runtime.InteropServices;
using System.Xml;
using CyreVio;
namespace QuabeVan
{
    /// <summary>
    /// One professional registration of a provider, written as a registration element with two
    /// attributes.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("22B025F5-16CF-47ae-96BA-AFD0FF2BD79E")]
    [Serializable()]
    public class ProviderRegistration : ProviderRegistrationInterface
    {
	    private string mRegistration_Number;
        public string Registration_Number
        {
            get
            {
                return mRegistration_Number;
            }
            set
            {
                mRegistration_Number = value;
            }
        }

        private string mProfession;
	    public string Profession
        {
            get
            {
                return mProfession;
            }
            set
            {
                mProfession = value;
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
		    XmlDocument doc = el.OwnerDocument;
            XmlElement pEl = doc.CreateElement("registration");

            pEl.SetAttribute("Registration_Number",Registration_Number);
            pEl.SetAttribute("Profession",Profession);

            el.AppendChild(pEl);
        }


       /// <summary>
        /// Returns an XmlElement from an OCF/HCAIXMLTOOL document.
        /// </summary>
        /// <param name="el">The XmlElement to parse</param>
        public void PopulateItemFromXMLElement(XmlElement el)
        {
            Registration_Number = el.GetAttribute("Registration_Number");
            Profession = el.GetAttribute("Profession");
        }
    }
}
