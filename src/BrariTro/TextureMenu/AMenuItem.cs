using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BrariTro.TextureMenu
{
	/// <summary>
	/// Basisklasse für Menüeinträge, die Eingabebefehle ausführen können.
	/// 
	/// Nachfahren können "InlineStringList" oder Button sein.
	/// </summary>
	[Serializable]
	public abstract class AMenuItem : ADisplayable
	{
		/// <summary>
		/// Gibt an, ob dieser Menüelement aktiv und verwendbar ist.
		/// </summary>
		[XmlAttribute]
		public bool IsEnabled { get; set; }
		/// <summary>
		/// Gibt an, ob beim Ausführen der Aktion dieses Eintrages der Sound für Eingabesignale im Menü gestartet werden soll.
		/// </summary>
		[XmlAttribute]
		public bool PlayPushedSound { get; set; }
		/// <summary>
		/// Aktion, die bei einem Druck dieses Eintrages ausgeführt werden soll.
		/// </summary>
		[XmlElement, TypeConverter(typeof(ExpandableObjectConverter))]
		public MenuItemAction Action { get; set; }
		/// <summary>
		/// Gibt an, ob dieser Eintrag angewählt ist.
		/// </summary>
		[XmlIgnore]
		public bool IsSelected { get; set; }
		public AMenuItem()
		{
			// Items are enabled and play the push sound unless XML or code turns this off.
			IsEnabled = true;
			PlayPushedSound = true;
		}
		/// <summary>
		/// Zeichenvorgang des Menüelementes.
		/// </summary>
		/// <param name="spriteBatch">Xna.Game-Property SpriteBatch</param>
		/// <param name="tint">Farbnuance, die zum Tünchen genutzt wird</param>
		public override void Draw(SpriteBatch spriteBatch, Color tint)
		{
			// Only the selection highlight is drawn here. The menu must already have set Owner,
			// since its SelectedItemBackground is read for selected items.
			if (IsSelected) MenuHelper.FillRectangle(spriteBatch, Bounds, Owner.SelectedItemBackground);
		}

		/// <summary>
		/// Wird ausgeführt, wenn das angewählte Item geändert wird.
		/// </summary>
		public virtual void ItemLeft()
		{
		}

		/// <summary>
		/// Wird ausgeführt, wenn ein neues Item gewählt wird.
		/// </summary>
		public virtual void ItemSelected()
		{
		}
	}
}
