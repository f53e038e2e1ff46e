// Stand-in for Stimulsoft Reports: the report, its pages and styles, and its text form.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using Stimulsoft.Base.Drawing;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dictionary;

namespace Stimulsoft.Report
{
	/// <summary>A property that the text form of a report leaves out.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class StiNonSerializedAttribute : Attribute
	{
	}

	/// <summary>A collection that the text form writes item by item.</summary>
	public interface IStiList
	{
		IEnumerable Items { get; }
		void AddItem(object item);
	}

	public enum StiReportUnitType { Inches }

	public class StiPagesCollection : IEnumerable, IStiList
	{
		private readonly List<StiPage> items = new List<StiPage>();
		private readonly StiReport report;

		public StiPagesCollection(StiReport report)
		{
			this.report = report;
		}

		public StiPage this[int index] { get { return items[index]; } }
		public StiPage[] Items { get { return items.ToArray(); } }

		public void Add(StiPage page)
		{
			page.Report = report;
			items.Add(page);
		}

		public void Clear() { items.Clear(); }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }

		IEnumerable IStiList.Items { get { return items; } }
		void IStiList.AddItem(object item) { Add((StiPage)item); }
	}

	public class StiStyle
	{
		public string Name { get; set; }
		public StiBrush Brush { get; set; }

		public StiStyle()
		{
		}

		public StiStyle(string name)
		{
			Name = name;
		}
	}

	public class StiStylesCollection : StiNamedList<StiStyle>
	{
		public StiStylesCollection() : base(s => s.Name) { }
	}

	public partial class StiReport
	{
		public StiReportUnitType ReportUnit { get; set; }
		public StiPagesCollection Pages { get; private set; }
		public StiDictionary Dictionary { get; private set; }
		public StiStylesCollection Styles { get; private set; }

		public StiReport()
		{
			Pages = new StiPagesCollection(this);
			Dictionary = new StiDictionary();
			Styles = new StiStylesCollection();
			Pages.Add(new StiPage { Name = "Page1" });
		}

		[StiNonSerialized] public StiDataSourcesCollection DataSources { get { return Dictionary.DataSources; } }

		#region Text form

		private static readonly string Namespace = typeof(StiReport).Namespace;

		private static bool IsValue(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)
				|| t == typeof(Color) || t == typeof(Font) || t == typeof(Type) || t == typeof(string[]) || t == typeof(StiExpression);
		}

		private static string ToText(object v)
		{
			if (v is Color) return ((Color)v).ToArgb().ToString(CultureInfo.InvariantCulture);
			if (v is Font) return TypeDescriptor.GetConverter(typeof(Font)).ConvertToInvariantString(v);
			if (v is Type) return ((Type)v).AssemblyQualifiedName;
			if (v is string[]) return string.Join("|", (string[])v);
			if (v is StiExpression) return ((StiExpression)v).Value;
			if (v is IFormattable) return ((IFormattable)v).ToString(null, CultureInfo.InvariantCulture);
			return v.ToString();
		}

		private static object FromText(Type t, string s)
		{
			if (t == typeof(string)) return s;
			if (t.IsEnum) return Enum.Parse(t, s);
			if (t == typeof(Color)) return Color.FromArgb(int.Parse(s, CultureInfo.InvariantCulture));
			if (t == typeof(Font)) return TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(s);
			if (t == typeof(Type)) return Type.GetType(s);
			if (t == typeof(string[])) return s == "" ? new string[0] : s.Split('|');
			if (t == typeof(StiExpression)) return new StiExpression(s);
			return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}

		private static int Depth(Type t)
		{
			int d = 0;
			for (; t != null; t = t.BaseType) d++;
			return d;
		}

		/// <summary>The public properties, the most derived one where a property is hidden by another (new).</summary>
		private static IEnumerable<PropertyInfo> Properties(Type t)
		{
			return t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.GetIndexParameters().Length == 0 && p.GetCustomAttributes(typeof(StiNonSerializedAttribute), true).Length == 0)
				.GroupBy(p => p.Name)
				.Select(g => g.OrderByDescending(p => Depth(p.DeclaringType)).First());
		}

		/// <summary>Writes the object's properties: values as attributes, objects and lists as child elements.</summary>
		private static void Write(XmlElement el, object o)
		{
			foreach (PropertyInfo p in Properties(o.GetType()))
			{
				object v = p.GetValue(o, null);
				if (v == null)
					continue;
				if (IsValue(p.PropertyType))
				{
					if (p.CanWrite)
						el.SetAttribute(p.Name, ToText(v));
					continue;
				}
				XmlElement child = el.OwnerDocument.CreateElement(p.Name);
				el.AppendChild(child);
				IStiList list = v as IStiList;
				if (list != null)
				{
					foreach (object item in list.Items)
						child.AppendChild(Element(el.OwnerDocument, item));
				}
				else if (v.GetType().Namespace.StartsWith("Stimulsoft"))
				{
					child.SetAttribute("type", v.GetType().FullName);
					Write(child, v);
				}
			}
		}

		private static XmlElement Element(XmlDocument doc, object o)
		{
			XmlElement el = doc.CreateElement("item");
			el.SetAttribute("type", o.GetType().FullName);
			Write(el, o);
			return el;
		}

		private static void Read(XmlElement el, object o)
		{
			foreach (PropertyInfo p in Properties(o.GetType()))
			{
				if (IsValue(p.PropertyType))
				{
					if (p.CanWrite && el.HasAttribute(p.Name))
						p.SetValue(o, FromText(p.PropertyType, el.GetAttribute(p.Name)), null);
					continue;
				}
				XmlElement child = el[p.Name];
				if (child == null)
					continue;
				object v = p.GetValue(o, null);
				IStiList list = v as IStiList;
				if (list != null)
				{
					foreach (XmlNode n in child.ChildNodes)
						if (n is XmlElement)
							list.AddItem(Create((XmlElement)n));
				}
				else if (p.CanWrite && child.HasAttribute("type"))
				{
					object created = Create(child);
					p.SetValue(o, created, null);
				}
				else if (v != null)
					Read(child, v);
			}
		}

		private static object Create(XmlElement el)
		{
			Type t = typeof(StiReport).Assembly.GetType(el.GetAttribute("type"), true);
			object o = Activator.CreateInstance(t);
			Read(el, o);
			return o;
		}

		/// <summary>The report as text: its pages, dictionary and styles in XML.</summary>
		public string SavePackedReportToString()
		{
			// The stub writes plain XML of the public properties, while Stimulsoft's packed string
			// is a compressed form of its report file, so the two texts cannot be read by each
			// other.
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("StiReport");
			doc.AppendChild(root);
			Write(root, this);
			return doc.OuterXml;
		}

		public void LoadPackedReportFromString(string text)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(text);
			Pages.Clear();
			Dictionary = new StiDictionary();
			Styles = new StiStylesCollection();
			Read(doc.DocumentElement, this);
			foreach (StiPage page in Pages)
				SetParents(page, page);
		}

		private void SetParents(StiContainer c, StiPage page)
		{
			foreach (StiComponent child in c.Components)
			{
				child.Report = this;
				child.Page = page;
				StiContainer inner = child as StiContainer;
				if (inner != null)
					SetParents(inner, page);
			}
		}

		#endregion
	}
}
