using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BrariTro.Util;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BrariTro.TextureMenu
{
	/// <summary>
	/// Basis-Klasse für einfache Bedien-Elemente eines Menüs.
	/// </summary>
	[Serializable]
	public abstract class ADisplayable : IDisplayable
	{
		/// <summary>
		/// Referenz auf die Wirt-Instanz dieses Elements. Wird im Menü gesetzt.
		/// </summary>
		[NonSerialized, XmlIgnore]
		public Menu Owner;
		/// <summary>
		/// Lädt den gebrauchten Speicher dieses Elements.
		/// </summary>
		/// <param name="loader">Content-Loader für Inhaltsgeneration</param>
		public abstract void LoadContent(ContentManager loader);
		/// <summary>
		/// (IDisposable) Gibt den Speicher wieder frei.
		/// </summary>
		public abstract void Dispose();
		/// <summary>
		/// Führt Zeichenanweisungen für dieses Element aus.
		/// </summary>
		/// <param name="spriteBatch">Xna.Game-Property SpriteBatch der Wirt-Instanz</param>
		/// <param name="tint">Farbe zum Tünchen</param>
		public abstract void Draw(SpriteBatch spriteBatch, Color tint);
		/// <summary>
		/// Gibt an, ob dieses Element gezeichnet wird.
		/// </summary>
		[XmlAttribute, Category("Design")]
		public bool Visible { get; set; }
		/// <summary>
		/// Reihenfolge dieses Elements im Menü. (experimentell)
		/// </summary>
		[XmlAttribute, Category("Design")]
		public int Order { get; set; }
		/// <summary>
		/// Name dieses Elements.
		/// </summary>
		[XmlAttribute, Category("Design")]
		public String Name { get; set; }
		/// <summary>
		/// Gibt an, ob das Element skaliert werden soll (z.B. bei Änderung der Auflösung), true by default.
		/// </summary>
		[XmlAttribute, Category("Behaviour")]
		public bool Resizable { get; set; }
		#region properties
		/// <summary>
		/// Position und Ausdehnung des Elements.
		/// </summary>
		[XmlElement, Category("Design")]
		public Rectangle Bounds { get; set; }
		#endregion
		/// <summary>
		/// Gibt an, ob der Speicher des Elements bereits geladen wurde.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public bool ContentLoaded { get; set; }
		/// <summary>
		/// Visible and Resizable default to true, and an XML attribute that is absent leaves these
		/// defaults in place.
		/// </summary>
		public ADisplayable()
		{
			Visible = true;
			Resizable = true;
		}
		/// <summary>
		/// Skalierungs-Ereignis, ausgelöst nach der Änderung der Fensterauflösung.
		/// </summary>
		/// <param name="ratioX">Skalierungsverhältnis X (New / Old)</param>
		/// <param name="ratioY">Skalierungsverhältnis Y (New / Old)</param>
		public virtual void Resized(double ratioX, double ratioY)
		{
			// Bounds are rescaled in place and the casts truncate, so X 101 at ratio 0.5 becomes
			// 50. Non-resizable elements keep their bounds.
			if (Resizable) Bounds = new Rectangle((int) (Bounds.X*ratioX), (int) (Bounds.Y*ratioY), (int) (Bounds.Width*ratioX),
												  (int) (Bounds.Height*ratioY));
		}

		public virtual void Move(Point delta)
		{
			// Rectangle is a struct returned by value, so the offset result has to be written back
			// through the setter.
			Bounds = Bounds.OffsetXY(delta.X, delta.Y);
		}

		public void DrawVisible(SpriteBatch spriteBatch, Color tint)
		{
			// Draw itself does not check Visible, so callers that should respect it go through
			// here.
			if (Visible)
				Draw(spriteBatch, tint);
		}
		/// <summary>
		/// Clont dieses Objekt. (experimentell)
		/// </summary>
		/// <param name="content">Content-Loader, mit dem die Kopie ihren Inhalt lädt</param>
		/// <returns>Geladene Kopie dieses Elements</returns>
		public virtual ADisplayable Clone(ContentManager content)
		{
			ADisplayable deepCopy = ObjectCopier.Clone(this);
			// Reset so that the copy's LoadContent loads its own content instead of skipping it.
			// This must come before the LoadContent call.
			deepCopy.ContentLoaded = false;
			// Owner is excluded from serialization, so the copy is given the same menu explicitly.
			deepCopy.Owner = Owner;
			deepCopy.LoadContent(content);
			return deepCopy;
		}
        /// <summary>
        /// Gibt eine Beschreibung dieses Elements zurück.
        /// </summary>
        /// <returns>Typname, Position und Name</returns>
		public override String ToString()
		{
			return String.Format("{0} [{1},{2}] {3}", GetType().Name, Bounds.X, Bounds.Y, Name);
		}
	}
}
