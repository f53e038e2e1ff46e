/*
 * Holds an insurer's attributes and a queue of InsurerBranch objects, and moves them to and from
 * an insurer XML element whose children are branch elements. Writing drains the queue through the
 * Branches getter, and reading refills it through the setter.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;

namespace QuabeVan
{
	[Guid("D3CD7638-78E1-451d-8E99-752707C596AF"), ClassInterface(ClassInterfaceType.None), 
	Serializable]
	public class Insurer : InsurerInterface
	{
		// public properties
		public string Insurer_ID
		{
			get { return mInsurer_ID; }
			set { mInsurer_ID = value; }
		}
		public string Insurer_Name
		{
			get { return mInsurer_Name; }
			set { mInsurer_Name = value; }
		}
		public string Insurer_Status
		{
			get { return mInsurer_Status; }
			set { mInsurer_Status = value; }
		}
		public InsurerBranch Branches
		{
			get
			{
				// Reading removes the oldest branch and returns null once the queue is empty;
				// setting enqueues instead of replacing.
				if (mBranches.Count>0)
					return (InsurerBranch)(mBranches.Dequeue());

				else return null;
			}
			set
			{
				mBranches.Enqueue(value);
			}
		}

		// public services
		public void AddItemToXMLElement(XmlElement el)
		{
			try
			{
				XmlDocument doc = el.OwnerDocument;

				XmlElement nextel = doc.CreateElement("insurer");

				nextel.SetAttribute("Insurer_ID",Insurer_ID);
				nextel.SetAttribute("Insurer_Name",Insurer_Name);
				nextel.SetAttribute("Insurer_Status",Insurer_Status);

				// add branches subelements
				for (InsurerBranch nextbranch = Branches; nextbranch!=null; nextbranch = Branches)
				{
					nextbranch.AddItemToXMLElement(nextel);
				}

				// add newly created element to parent element
				el.AppendChild(nextel);
			}
			catch (Exception ecp)
			{
				
				// Errors are only printed; if one occurs before the append, el gets no insurer
				// element.
				Console.WriteLine(ecp.Message);

			}
		}

		public void PopulateItemFromXMLElement(XmlElement el)
		{
			Insurer_ID = el.GetAttribute("Insurer_ID");
			Insurer_Name = el.GetAttribute("Insurer_Name");
			Insurer_Status = el.GetAttribute("Insurer_Status");

			// instantiate and populate branch objects from XML data

			for (XmlElement xel = (XmlElement)el.FirstChild; xel != null; xel = (XmlElement)xel.NextSibling)
			{
				// Every child is cast to XmlElement and treated as a branch, and each joins
				// whatever branches are already queued.
				InsurerBranch nextbranch = new InsurerBranch ();

				nextbranch.PopulateItemFromXMLElement(xel);
				
				Branches = nextbranch;
			}
		}


		// private attributes
		private string mInsurer_ID;
		private string mInsurer_Name;
		private string mInsurer_Status;
		private Queue mBranches = new Queue();
	}
}
