// Stand-in for Stimulsoft Reports: the components of a report page (bands, texts, images).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using Stimulsoft.Base.Drawing;
using Stimulsoft.Report.Components.TextFormats;

namespace Stimulsoft.Report.Components
{
	public class StiComponent
	{
		public string Name { get; set; }
		public double Left { get; set; }
		public double Top { get; set; }
		public virtual double Width { get; set; }
		public virtual double Height { get; set; }
		public bool Enabled { get; set; }
		public StiBrush Brush { get; set; }

		[StiNonSerialized] public StiReport Report { get; set; }
		[StiNonSerialized] public StiPage Page { get; set; }

		public StiComponent()
		{
			Enabled = true;
			Name = "";
		}

		public StiComponent(RectangleD rect) : this()
		{
			Left = rect.X;
			Top = rect.Y;
			Width = rect.Width;
			Height = rect.Height;
		}
	}

	/// <summary>The components of a container, found by name (null when none has it) or position.</summary>
	public class StiComponentsCollection : IEnumerable, IStiList
	{
		private readonly List<StiComponent> items = new List<StiComponent>();

		public int Count { get { return items.Count; } }

		public StiComponent this[int index] { get { return items[index]; } }

		public StiComponent this[string name]
		{
			get { return items.Find(c => string.Equals(c.Name, name, StringComparison.Ordinal)); }
		}

		public void Add(StiComponent c)
		{
			Insert(items.Count, c);
		}

		public void Insert(int index, StiComponent c)
		{
			items.Insert(Math.Max(0, Math.Min(index, items.Count)), c);
		}

		public void Remove(StiComponent c)
		{
			items.Remove(c);
		}

		public int IndexOf(string name)
		{
			return items.FindIndex(c => c.Name == name);
		}

		public IEnumerator GetEnumerator()
		{
			return items.ToArray().GetEnumerator();
		}

		IEnumerable IStiList.Items { get { return items; } }
		void IStiList.AddItem(object item) { Add((StiComponent)item); }
	}

	public class StiContainer : StiComponent
	{
		public StiComponentsCollection Components { get; private set; }

		public StiContainer()
		{
			Components = new StiComponentsCollection();
		}
	}

	public class StiMargins
	{
		public double Left { get; set; }
		public double Right { get; set; }
		public double Top { get; set; }
		public double Bottom { get; set; }
	}

	public enum StiPageOrientation { Portrait, Landscape }

	public class StiPage : StiContainer
	{
		public StiMargins Margins { get; private set; }
		public PaperKind PaperSize { get; set; }
		public StiPageOrientation Orientation { get; set; }
		public double PageWidth { get; set; }
		public double PageHeight { get; set; }

		public StiPage()
		{
			Margins = new StiMargins { Left = 0.39, Right = 0.39, Top = 0.39, Bottom = 0.39 };
			PaperSize = PaperKind.Letter;
			PageWidth = 8.5;
			PageHeight = 11;
		}

		/// <summary>The width inside the margins.</summary>
		public override double Width
		{
			get { return (Orientation == StiPageOrientation.Landscape ? PageHeight : PageWidth) - Margins.Left - Margins.Right; }
			set { }
		}

		public override double Height
		{
			get { return (Orientation == StiPageOrientation.Landscape ? PageWidth : PageHeight) - Margins.Top - Margins.Bottom; }
			set { }
		}
	}

	public class StiBand : StiContainer
	{
		public bool PrintIfEmpty { get; set; }
	}

	public class StiHeaderBand : StiBand { }

	public class StiFooterBand : StiBand { }

	public class StiPageHeaderBand : StiBand { }

	public class StiPageFooterBand : StiBand { }

	public class StiGroupFooterBand : StiBand { }

	public class StiGroupConditionExpression
	{
		public string Value { get; set; }
	}

	public class StiGroupHeaderBand : StiBand
	{
		public StiGroupConditionExpression Condition { get; private set; }

		public StiGroupHeaderBand()
		{
			Condition = new StiGroupConditionExpression { Value = "" };
		}
	}

	public class StiDataBand : StiBand
	{
		public string DataSourceName { get; set; }
		/// <summary>Sort tokens in pairs: order (ASC or DESC), then column.</summary>
		public string[] Sort { get; set; }
		public string EvenStyle { get; set; }
		public string OddStyle { get; set; }
	}

	public class StiTextMargins
	{
		public double Left { get; set; }
		public double Right { get; set; }
		public double Bottom { get; set; }
	}

	/// <summary>The text of a component, with its {expressions}; converts to and from a string.</summary>
	public class StiExpression
	{
		public string Value { get; set; }

		public StiExpression()
		{
			Value = "";
		}

		public StiExpression(string value)
		{
			Value = value ?? "";
		}

		public static implicit operator StiExpression(string value) { return new StiExpression(value); }
		public static implicit operator string(StiExpression e) { return e == null ? null : e.Value; }
		public override string ToString() { return Value; }
	}

	public class StiText : StiComponent
	{
		public StiExpression Text { get; set; }
		public Font Font { get; set; }
		public StiBrush TextBrush { get; set; }
		public StiTextHorAlignment HorAlignment { get; set; }
		public StiVertAlignment VertAlignment { get; set; }
		public StiBorder Border { get; private set; }
		public StiTextMargins Margins { get; private set; }
		public bool WordWrap { get; set; }
		public bool CanGrow { get; set; }
		public StiFormatService TextFormat { get; set; }

		public StiText()
		{
			Text = "";
			Font = new Font("Arial", 8);
			TextBrush = new StiSolidBrush(Color.Black);
			Border = new StiBorder();
			Margins = new StiTextMargins();
			TextFormat = new StiGeneralFormatService();
		}

		public StiText(RectangleD rect) : this()
		{
			Left = rect.X;
			Top = rect.Y;
			Width = rect.Width;
			Height = rect.Height;
		}
	}

	public class StiImage : StiComponent
	{
		public bool CanGrow { get; set; }
		public StiHorAlignment HorAlignment { get; set; }
		public StiVertAlignment VertAlignment { get; set; }
		public string DataColumn { get; set; }

		public StiImage()
		{
		}

		public StiImage(RectangleD rect) : base(rect)
		{
		}
	}
}

namespace Stimulsoft.Report.Components.TextFormats
{
	/// <summary>How a text component formats its value.</summary>
	public abstract class StiFormatService
	{
		public abstract string Format(object value);
	}

	public class StiGeneralFormatService : StiFormatService
	{
		public override string Format(object value)
		{
			return Convert.ToString(value);
		}
	}

	public class StiCustomFormatService : StiFormatService
	{
		public string StringFormat { get; set; }

		public StiCustomFormatService()
		{
		}

		public StiCustomFormatService(string format)
		{
			StringFormat = format;
		}

		public override string Format(object value)
		{
			IFormattable f = value as IFormattable;
			return f != null ? f.ToString(StringFormat, System.Globalization.CultureInfo.CurrentCulture) : Convert.ToString(value);
		}
	}

	public class StiCurrencyFormatService : StiFormatService
	{
		public override string Format(object value)
		{
			if (value == null || value is DBNull || Convert.ToString(value) == "")
				return "";
			System.Globalization.NumberFormatInfo nf = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
			if (nf.CurrencySymbol == "\u00A4")
			{
				// the invariant culture has no currency of its own: dollars
				nf = (System.Globalization.NumberFormatInfo)nf.Clone();
				nf.CurrencySymbol = "$";
			}
			// Two decimal places are fixed here and the symbol comes from the current culture;
			// Stimulsoft's currency format takes its decimal digits, symbol and separators from
			// its own settings, which this stub does not have.
			return Convert.ToDecimal(value).ToString("C2", nf);
		}
	}
}
