/*
 * Keeps an ordered list of BatchItem objects. It turns the list into an XML document of batchitem
 * elements under a root, or refills it from such a document, with each item writing or reading its
 * own attributes.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;

namespace CyreVio
{
	[Guid("226AF5A5-2CF2-450c-B6A8-74474558A105")]
	[ClassInterface (ClassInterfaceType.None)]
	[Serializable]    
	public class Batch: BatchInterface
	{
		#region Members
		
		private ArrayList mItems = new ArrayList();

		#endregion

		#region Properties

		public int Count
		{
			get{return (mItems.Count);}
		}

		#endregion

		#region Constructors

		public Batch()
		{
		}
		
		#endregion

		#region Methods

		/// <summary>
		/// Returns null only for an empty list; any other out-of-range index throws from the
		/// ArrayList.
		/// </summary>
		public BatchItem GetItem(int i)
		{
			if (mItems.Count > 0)
				return (BatchItem)mItems[i];
            
			return (null);
		}

		public void SetItem(int i, BatchItem v)
		{
			mItems[i] = v;
		}

		public void AddItem(BatchItem v)
		{
			mItems.Add(v);
		}

		public XmlDocument CreateXmlDocument()
		{
			XmlDocument doc = new XmlDocument();

			XmlElement root = doc.CreateElement("root");

			doc.AppendChild(root);

			foreach (BatchItem item in mItems)
			{
				item.AddItemToXMLElement(doc.DocumentElement);
			}

			return (doc);
		}

		/// <summary>
		/// Appends to the items already held rather than replacing them, and skips child elements
		/// with other names.
		/// </summary>
		public void ParseXmlDocument(XmlDocument doc)
		{
			XmlElement el = (XmlElement)doc.DocumentElement.FirstChild;

			while (el != null)
			{
				if (el.Name == "batchitem")
				{
					BatchItem item =  new BatchItem();

					item.PopulateItemFromXMLElement(el);

					AddItem(item);
				}

				// The loop ends when the last child's NextSibling is null.
				el = (XmlElement) el.NextSibling;
			}
		}
		
		#endregion
	}
}
