using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
namespace BrariTro.TextureMenu
{
	/// <summary>
	/// Menüelement zur Aufzählung von Texten.
	/// 
	/// Beispiel: Sprache: < Deutsch >
	/// </summary>
	[Serializable]
	public class InlineStringList : InlineList<String>
	{
		#region properties
		/// <summary>
		/// Path zur Schriftart, die genutzt werden soll.
		/// </summary>
		public String FontPath { get; set; }
		#endregion
		#region implementation
		/// <summary>
		/// This field is not serialized, so clones and deserialized copies have no font until
		/// LoadContent runs.
		/// </summary>
		[NonSerialized]
		SpriteFont font;
		/// <summary>
		/// Lädt den gebrauchten Speicher dieses Elements.
		/// </summary>
		/// <param name="loader">Content-Loader für Inhaltsgeneration</param>
		public override void LoadContent(ContentManager loader)
		{
			// ContentLoaded prevents reloading, and the font is set before the base call.
			if (!ContentLoaded) font = MenuHelper.LoadFontOrDefault(loader, FontPath);
			base.LoadContent(loader);
		}
		#endregion
		internal override void DrawItem(SpriteBatch spriteBatch, Color tint)
		{
			// An empty list draws nothing.
			if (HasValues)
				MenuHelper.DrawText(spriteBatch, font, SelectedValue, TextColor, Bounds, TextAlignment.Center, Resizable);
		}
	}
}
