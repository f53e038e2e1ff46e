/*
 * Holds one provider registration number and profession, and maps them to and from the attributes
 * of a registration XML element nested under a provider.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace CyreVio
{
	/// <summary>
	/// Summary description for ProviderRegistration.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
   [Guid("C0A0E1F9-BA92-4dd9-9F47-87929FDD5A49")]
   [Serializable]  
   public class ProviderRegistration : ProviderRegistrationInterface
   {
      private string mRegistration_Number;
      private string mProfession;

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

      public void AddItemToXMLElement(XmlElement el)
      {
         // Uses the parent's owner document so that the new element can be appended to that
         // parent.
         XmlDocument doc = el.OwnerDocument;
         XmlElement newel = doc.CreateElement("registration");
         newel.SetAttribute("Registration_Number", Registration_Number);
         newel.SetAttribute("Profession", Profession);
         el.AppendChild(newel);
      }
      
      /// <summary>
      /// GetAttribute returns an empty string for a missing attribute, so absent fields end up
      /// empty rather than null.
      /// </summary>
      public void PopulateItemFromXMLElement(XmlElement el)
      {
         this.Registration_Number = el.GetAttribute("Registration_Number");
         this.Profession = el.GetAttribute("Profession");
      }
   }
}
