// Stand-in for Stimulsoft Reports: drawing types of the report model.
using System;
using System.Drawing;

namespace Stimulsoft.Base.Drawing
{
	/// <summary>A rectangle in report units.</summary>
	public struct RectangleD
	{
		public double X, Y, Width, Height;

		public RectangleD(double x, double y, double width, double height)
		{
			X = x; Y = y; Width = width; Height = height;
		}
	}

	[Flags]
	public enum StiBorderSides { Top = 1, Left = 2, Right = 4, Bottom = 8, All = 15 }

	/// <summary>
	/// Solid only here; Stimulsoft also offers Dash and Dot.
	/// </summary>
	public enum StiPenStyle { Solid }

	public enum StiVertAlignment { Top, Center }

	public enum StiTextHorAlignment { Left, Center, Right }

	public enum StiHorAlignment { Center }

	public abstract class StiBrush
	{
	}

	public class StiSolidBrush : StiBrush
	{
		public Color Color { get; set; }

		public StiSolidBrush()
		{
		}

		public StiSolidBrush(Color color)
		{
			Color = color;
		}
	}

	public class StiBorder
	{
		public StiBorderSides Side { get; set; }
		public StiPenStyle Style { get; set; }
	}
}
