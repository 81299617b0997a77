using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using BrariTro.Episode1.Levels;
using BrariTro.Util;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
namespace BrariTro.TextureMenu
{
	/// <summary>
	/// Basis-Klasse für inline-Listen von Elementen in Menüs.
	/// </summary>
	[Serializable]
	public abstract class InlineList<T> : AMenuItemList<T>, IInlineList
	{
		/// <summary>
		/// Textur der Pfeile zur Listennavigation.
		/// </summary>
		[NonSerialized, XmlIgnore]
		public Texture2D ArrowTexture;
		/// <summary>
		/// Gibt an, ob die Pfeiltasten nur bei Auswahl des Listenelementes gezeichnet werden sollen.
		/// </summary>
		[XmlAttribute, Category("Design")]
		public bool HideInactiveArrows { get; set; }
		#region properties
		/// <summary>
		/// Path zur Textur, die für die Pfeile zur ListenNavigation verwendet wird.
		/// </summary>
		[XmlElement, Editor(typeof(ContentPathEditor), typeof(UITypeEditor)),
		 Category("Path"), EditorBrowsable(EditorBrowsableState.Always)]
		public string ArrowPath { get; set; }
		/// <summary>
		/// Gibt die Texturkoordinaten der beiden Pfeil-Navigationstexturen an.
		/// </summary>
		[XmlElement, Category("Design")]
		public Rectangle ArrowBounds { get; set; }
		#endregion
		#region implementation
		/// <summary>
		/// Zeichenvorgang für diesen Menüeintrag.
		/// </summary>
		/// <param name="spriteBatch">Zu nutzender Sprite-Batch zum Zeichnen</param>
		/// <param name="tint">Modifizierungsfarbe</param>
		public override void Draw(SpriteBatch spriteBatch, Color tint)
		{
			// Order matters: background first, then the current item, then the arrows on top.
			base.Draw(spriteBatch, tint);
			DrawItem(spriteBatch, tint);
			if (IsSelected || !HideInactiveArrows)
				if (IsEnabled)
				{
					spriteBatch.Draw(ArrowTexture, prevItemBounds, tint);
					// Rotating by Pi about the top-left origin draws the texture up and to the
					// left of the position. Offsetting by Bounds.Width and the arrow height
					// therefore lands the mirrored arrow exactly on nextItemBounds.
					Rectangle r = prevItemBounds.OffsetXY(Bounds.Width, prevItemBounds.Height);
					spriteBatch.Draw(ArrowTexture, r, null, tint, MathHelper.Pi, Vector2.Zero, SpriteEffects.None, 0);
				}
		}
		[XmlIgnore] public bool HasValues { get { return Options != null && Options.Count > 0; } }
		/// <summary>
		/// Aktualisierungsvorgang für diesen Eintrag.
		/// </summary>
		/// <param name="gt">Game-Program-Zeit</param>
		public override void Update(GameTime gt)
		{
			base.Update(gt);
		}
		/// <summary>
		/// Raised, wenn das Owner-Menü deaktiviert wird.
		/// </summary>
		void Owner_MenuDeactivated(object sender, EventArgs e)
		{
			// A change not confirmed by SettingsApplied is reverted to the index captured at
			// activation, and Param is reset to match.
			if (valChanged)
			{
				SelectedIndex = selIndex;
				if (HasValues && Action != null && !IgnoreParam) Action.Param = SelectedValue.ToString();
			}
		}
		/// <summary>
		/// Raised, wenn das Owner-Menü aktiviert wird.
		/// </summary>
		void Owner_MenuActivated(object sender, EventArgs e)
		{
			// Snapshot that Owner_MenuDeactivated restores if the change is not applied.
			selIndex = SelectedIndex;
		}
		/// <summary>
		/// Übernimmt die aktuelle Auswahl, sodass sie beim Deaktivieren des Menüs nicht zurückgesetzt wird.
		/// </summary>
		public void SettingsApplied()
		{
			// Call this after applying settings; otherwise deactivating the menu restores the old
			// selection.
			valChanged = false;
		}
		public override void TraverseItems(int selectionMove)
		{
			base.TraverseItems(selectionMove);
			// Marks the selection as unapplied so deactivation can revert it.
			valChanged = true;
		}
		internal abstract void DrawItem(SpriteBatch spriteBatch, Color tint);
		/// <summary>
		/// (experimentell) temporär gewählter Index.
		/// </summary>
		private int selIndex;
		/// <summary>
		/// (experimentell) gibt an, ob der Index in SelectedIndex verändert wurde.
		/// </summary>
		private bool valChanged;
		[XmlIgnore]
		public T SelectedValue
		{
			get
			{
				// Normalizes an out-of-range index and stores it back, e.g. -1 or 5 with 3 options
				// both become 2. Options must not be empty, because % 0 throws; callers check
				// HasValues first.
				if (SelectedIndex < 0) SelectedIndex = Options.Count + (SelectedIndex % Options.Count);
				if (SelectedIndex >= Options.Count) SelectedIndex = SelectedIndex % Options.Count;
				return Options[SelectedIndex];
			}
			set
			{
				// A value not in the list, compared by Equals, is appended and selected.
				int i = Options.IndexOf(value);
				if (i < 0)
				{
					Options.Add(value);
					SelectedIndex = Options.Count - 1;
				}
				else SelectedIndex = i;
			}
		}
		/// <summary>
		/// Lädt den Inhalt des Eintrages. Ist er bereits geladen, wird das Ereignis übersprungen.
		/// </summary>
		/// <param name="loader">Zu nutzender Ladeprozess für Inhalte.</param>
		public override void LoadContent(ContentManager loader)
		{
			if (ContentLoaded) return;
			// Seeds Param with the initial selection, so the action gets a value even if the user
			// never changes it.
			if (HasValues && Action != null && !IgnoreParam) Action.Param = SelectedValue.ToString();
			ArrowTexture = loader.Load<Texture2D>(ArrowPath);
			// A zero-width ArrowBounds defaults to a square of Bounds.Height at the item's
			// top-left corner.
			if (ArrowBounds.Width == 0) ArrowBounds = new Rectangle(0, 0, Bounds.Height, Bounds.Height);
			// Both arrows are squares with a side of ArrowBounds.Height, the next arrow flush with
			// the right edge. Example: Bounds (100,50,300,40) with default ArrowBounds gives prev
			// (100,50,40,40) and next (360,50,40,40).
			prevItemBounds = new Rectangle(Bounds.X + ArrowBounds.X, Bounds.Y + ArrowBounds.Y, ArrowBounds.Height, ArrowBounds.Height);
			nextItemBounds = prevItemBounds.OffsetXY(Bounds.Width - prevItemBounds.Width, 0);
			if (SelectionSound != null) SelectionSound.LoadContent(loader);
			ContentLoaded = true;
			// Subscribed only here, behind the ContentLoaded guard, and removed in Dispose, so
			// load/dispose cycles never stack handlers.
			Owner.MenuActivated += Owner_MenuActivated;
			Owner.MenuDeactivated += Owner_MenuDeactivated;
		}
		public override void Resized(double ratioX, double ratioY)
		{
			base.Resized(ratioX, ratioY);
			// Arrow geometry scales with the item, and the hit areas are rebuilt from it exactly
			// as in LoadContent.
			ArrowBounds = ArrowBounds.ScaleXY(ratioX, ratioY);
			prevItemBounds = new Rectangle(Bounds.X + ArrowBounds.X, Bounds.Y + ArrowBounds.Y, ArrowBounds.Height, ArrowBounds.Height);
			nextItemBounds = prevItemBounds.OffsetXY(Bounds.Width - prevItemBounds.Width, 0);
		}
		public override void Dispose()
		{
			if (!ContentLoaded) return;
			if (SelectionSound != null) SelectionSound.Dispose();
			ArrowTexture.Dispose();
			Owner.MenuActivated -= Owner_MenuActivated;
			Owner.MenuDeactivated -= Owner_MenuDeactivated;
			ContentLoaded = false;
		}
		#endregion
	}
}
