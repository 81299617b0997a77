/*
 * Geometry, text-placement and color helpers that each build and return a new value, leaving their
 * input unchanged, plus a deep copy made by serializing an object to XML in memory and reading it
 * back.
 */
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BrariTro.Util
{
	/// <summary>
	/// Erweiterungsmethoden für XNA-Geometrie, Schriften und Farben.
	/// </summary>
	public static class Extensions
	{
		public static Rectangle OffsetXY(this Rectangle r, int x, int y = 0)
		{
			return new Rectangle(r.X + x, r.Y + y, r.Width, r.Height);
		}

		public static Rectangle ScaleXY(this Rectangle r, double ratioX, double ratioY)
		{
			// Each product is truncated toward zero by the int cast, so halving X 5 and Width 3
			// gives X 2 and Width 1.
			return new Rectangle((int)(r.X * ratioX), (int)(r.Y * ratioY), (int)(r.Width * ratioX), (int)(r.Height * ratioY));
		}

		public static Rectangle ResetY(this Rectangle r, int y)
		{
			return new Rectangle(r.X, y, r.Width, r.Height);
		}

		public static bool ContainsRounded(this Rectangle r, Vector2 v)
		{
			// Math.Round rounds halves to even by default, so X 2.5 tests column 2 while X 3.5
			// tests column 4.
			return r.Contains((int)System.Math.Round(v.X), (int)System.Math.Round(v.Y));
		}

		/// <summary>
		/// Obere-linke Position, an der der skalierte Text in den Grenzen zentriert steht.
		/// </summary>
		public static Vector2 CenterString(this SpriteFont font, string text, Rectangle bounds, double scaleX, double scaleY)
		{
			var size = font.MeasureString(text);
			// Text 100 wide at scaleX 2, centered on X 300, starts at 300 - 200/2 = 200.
			return new Vector2((float)(bounds.Center.X - size.X * scaleX / 2), (float)(bounds.Center.Y - size.Y * scaleY / 2));
		}

		public static Point Scale(this Point p, double ratioX, double ratioY)
		{
			return new Point((int)(p.X * ratioX), (int)(p.Y * ratioY));
		}

		/// <summary>
		/// Verschiebung, die von <paramref name="from"/> zu diesem Punkt führt.
		/// </summary>
		public static Point Delta(this Point to, Point from)
		{
			// Inverse of DeltaPlus: from.DeltaPlus(to.Delta(from)) gives back to.
			return new Point(to.X - from.X, to.Y - from.Y);
		}

		public static Point DeltaPlus(this Point p, Point delta)
		{
			return new Point(p.X + delta.X, p.Y + delta.Y);
		}

		public static System.Drawing.Color ToFormsColor(this Color c)
		{
			// FromArgb takes alpha first, while the XNA constructor below takes it last.
			return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
		}

		public static Color ToXnaColor(this System.Drawing.Color c)
		{
			return new Color(c.R, c.G, c.B, c.A);
		}
	}

	/// <summary>
	/// Tiefe Kopie über eine XML-Serialisierung des eigenen Typs.
	/// </summary>
	public static class ObjectCopier
	{
		public static T Clone<T>(T source)
		{
			// The runtime type, not T, is serialized, so a derived instance keeps its own members;
			// only what XmlSerializer writes survives the copy.
			var xs = new XmlSerializer(source.GetType());
			using (var stream = new MemoryStream())
			{
				xs.Serialize(stream, source);
				// Rewinds the stream so Deserialize reads from the first byte written.
				stream.Position = 0;
				return (T)xs.Deserialize(stream);
			}
		}
	}
}
