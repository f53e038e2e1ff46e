using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Data.SqlClient;
using CyreVio;
namespace QuabeVan
{
    /// <summary>
    /// One document's status change in a batch, written out as the attributes of a single batchitem
    /// element.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("C803AD21-B072-4274-88FF-4576CF6B140C")]
    [Serializable()]
    public class BatchItem : BatchItemInterface
    {
        /// <summary>
        /// The type of the OCF document being batch processed.
        /// </summary>
        public string OCFType
        {
            get;
            set;
        }

        /// <summary>
        /// The OCF document ID of the document being batch
        /// processed.
        /// </summary>
        public string OCFID
        {
            get;
            set;
        }
    
        /// <summary>
        /// The original status of the document being batch
        /// processed.
        /// </summary>
        public int OldStatus
        {
            get;
            set;
        }

        /// <summary>
        /// The new status of the document being batch processed.
        /// </summary>
        public int NewStatus
        {
            get;
            set;
        }

        /// <summary>
        /// The HCAI document number of the document being batch processed.
        /// </summary>
        public string HCAINumber
        {
            get;
            set;
        }

        /// <summary>
        /// The "A Total:" of the OCF 18 or OCF 1 being batch processed.
        /// </summary>
        public float ATotal
        {
            // Held as a float, so amounts with many digits lose precision once past about seven
            // significant digits.
            get;
            set;
        }

        /// <summary>
        /// The date the document being batch processed changed to the 
        /// new status.
        /// </summary>
        public string StatusDate
        {
            get;
            set;
        }

        /// <summary>
        /// The time the document being batch processed changed to the
        /// new status.
        /// </summary>
        public string StatusTime
        {
            get;
            set;
        }

        /// <summary>
        /// Determines whether or not to process the item when the
        /// batch process completes.
        /// </summary>
        public bool SkipItem
        {
            get;
            set;
        }

        /// <summary>
        /// Adds an items properties to the xml document that will eventually
        /// be turned into a file-- the javascript on BatchProcessing.htm will
        /// read this file.
        /// </summary>
        /// <param name="el">The element to append the batch-processed document's
        /// info to.</param>
        public void AddItemToXMLElement(XmlElement el)
        {
		    // New elements have to be created from the document that owns the target element, or
		    // AppendChild throws.
		    XmlDocument doc = el.OwnerDocument
;		        XmlElement item = doc.CreateElement("batchitem");
            item.SetAttribute("OCFType",OCFType);
            item.SetAttribute("OCFID",OCFID);
            item.SetAttribute("OldStatus",OldStatus.ToString());
            item.SetAttribute("NewStatus",NewStatus.ToString());
            item.SetAttribute("HCAINumber",HCAINumber);
            // ATotal is written with a decimal point whatever the running thread's culture.
            item.SetAttribute("ATotal",ATotal.ToString(System.Globalization.CultureInfo.InvariantCulture));
            item.SetAttribute("StatusDate",StatusDate);
            item.SetAttribute("StatusTime",StatusTime);
            el.AppendChild(item);
    	}
	
        /// <summary>
        /// Populates this object from an XmlElement-- this is used in batch
        /// receipt.
        /// </summary>
        /// <param name="el">The XmlElement to populate this object from.</param>
        public void PopulateItemFromXMLElement(XmlElement el)
        {
    		OCFType = el.GetAttribute("OCFType");
	        OCFID = el.GetAttribute("OCFID");
        	OldStatus = System.Convert.ToInt32(el.GetAttribute("OldStatus"));
	        NewStatus = System.Convert.ToInt32(el.GetAttribute("NewStatus"));
    		HCAINumber = el.GetAttribute("HCAINumber");
	        // Read with a decimal point, as it is written.
	        ATotal = System.Convert.ToSingle(el.GetAttribute("ATotal"), System.Globalization.CultureInfo.InvariantCulture);
    		StatusDate = el.GetAttribute("StatusDate");
	        StatusTime = el.GetAttribute("StatusTime");    	
    	}
    }
}
