/*
 * Keeps an ordered list of BatchItem objects and writes them to, or reads them from, an XML
 * document of batchitem elements under a root element. Each item writes and reads its own
 * attributes, and this class only walks the list or the elements.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;
using System.Data.SqlClient;
namespace QuabeVan
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("0E73AEBF-D6EC-4fb9-BEA9-FD0A0042C993")]
    [Serializable()]
    public class Batch : BatchInterface
    {
        ArrayList mItems = new ArrayList();
        public int Count
        {
            get
            {
                return mItems.Count;
            }
        }
        /// <summary>
        /// Returns null only when the list is empty; otherwise the index must lie in 0..Count-1, or
        /// ArrayList throws.
        /// </summary>
        public BatchItem GetItem(int i)
        {
            if (mItems.Count>0)
            {
                return (BatchItem)mItems[i];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Replaces an existing entry and cannot append, since the ArrayList indexer needs an index
        /// below Count.
        /// </summary>
        public void SetItem(int i, BatchItem v)
        {
            mItems[i] = v;
        }
        public void AddItem(BatchItem v)
        {
            mItems.Add(v);
        }

        /// <summary>
        /// Items are written in list order, so ParseXmlDocument rebuilds them in the same order.
        /// </summary>
        public XmlDocument CreateXmlDocument()
        {
        	XmlDocument doc = new XmlDocument();
        	XmlElement root = doc.CreateElement("root");
	        doc.AppendChild(root);
            foreach(BatchItem currentItem in mItems)
            {
                currentItem.AddItemToXMLElement(doc.DocumentElement);
            }
            return doc;
        }

       	public void ParseXmlDocument(XmlDocument doc)
	    {
		    // Steps through the element children of the document element with
		    // following-sibling::*, which skips text nodes, and passes over any element not named
		    // batchitem. Parsed items are appended after any items already held.
		    for(XmlElement el = doc.DocumentElement.SelectSingleNode("*") as XmlElement;el != null;el = el.SelectSingleNode("following-sibling::*") as XmlElement)
		    {
    			if (el.Name == "batchitem")
			    {
    			    BatchItem bItem = new BatchItem();
		            bItem.PopulateItemFromXMLElement(el);
		            AddItem(bItem);
			    }
		    }
        }           
    }
}
