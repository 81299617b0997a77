using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Serialization;
using ExternalClasses.Controls;
using BrariTro.Util;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Point = Microsoft.Xna.Framework.Point;
namespace BrariTro.TextureMenu
{
	/// <summary>
	/// IDisplayable-Klasse, die Menüs repräsentiert.
	/// 
	/// Entspricht einem standardmäßigen Texturmenü, welches abhängig von der Inhaltsdatei unterschiedliche Elemente und Aktionen
	/// enthalten kann.
	/// </summary>
	[Serializable,
	 XmlInclude(typeof(Textbox)), XmlInclude(typeof(Label)), XmlInclude(typeof(SoundItem)), XmlInclude(typeof(ListView)),
	 XmlInclude(typeof(ScrollPanel)), XmlInclude(typeof(Button)), XmlInclude(typeof(ColorRectangle)), XmlInclude(typeof(MenuItem)),
	 XmlInclude(typeof(InlineStringList)), XmlInclude(typeof(InlineTextureList)), XmlInclude(typeof (Checkbox))]
	public class Menu : IDisplayable
	{
		/// <summary>
		/// Name, mit dem über MenuManager.ActivateMenu aktiviert werden kann.
		/// </summary>
		[XmlAttribute]
		public String Name { get; set; }

		/// <summary>
		/// Element, das nach dem Wechsel auf dieses Menü ausgewählt wird.
		/// </summary>
		[XmlAttribute]
		public int SelectedItem { get; set; }

		/// <summary>
		/// Gibt an, ob dieses Menü Navigationseingaben (Tastatur, Gamepad, Maus, Touch) ignoriert.
		/// Dies ist insbesondere wichtig für UI-Overlays.
		/// </summary>
		[XmlAttribute]
		public bool IgnoreNavigation { get; set; }

		/// <summary>
		/// Wird ausgelöst, wenn das Menü aktiviert wird, also durch MenuManager genutzt wird.
		/// </summary>
		public event EventHandler MenuActivated;

		/// <summary>
		/// Sonnd, welches beim Wechsel auf ein angewähltes Element abgespielt wird.
		/// </summary>
		[XmlElement]
		public SoundItem SoundSelected { get; set; }

		/// <summary>
		/// Sound, welcher beim Ausführen eines Menü-Eintrags abgespielt wird.
		/// </summary>
		[XmlElement]
		public SoundItem SoundPushed { get; set; }

		/// <summary>
		/// Color des Selektions-Hintergrundes.
		/// </summary>
		[XmlElement]
		public Color SelectedItemBackground { get; set; }

		/// <summary>
		/// Wird ausgelöst, wenn das Menü deaktiviert wird, also durch MenuManager genutzt wird.
		/// </summary>
		public event EventHandler MenuDeactivated;

		/// <summary>
		/// Occurs when this item is being activated.
		/// </summary>
		public event Action<AMenuItem> MenuItemActivated;

		/// <summary>
		/// Occurs when this item is being deactivated.
		/// </summary>
		public event Action<AMenuItem> MenuItemDeactivated;
		
		/// <summary>
		/// Die Elemente, die bei Berechtigung aktiviert werden können. Navigierbar über Touch.
		/// </summary>
		[XmlArrayItem(typeof (Checkbox)),
		 XmlArrayItem(typeof(MenuItem)), XmlArrayItem(typeof(InlineStringList)), XmlArrayItem(typeof(InlineTextureList)), XmlArrayItem(typeof(ListView)),
		XmlArrayItem(typeof(Textbox)), XmlArrayItem(typeof(Button)), XmlArray(ElementName = "MenuItems")]
		public List<AMenuItem> MenuItems { get; set; }
		/// <summary>
		/// Die Elemente, die bei Bestätigung immer sichtbar sind, aber nicht aktivierbar oder navigierbar.
		/// </summary>
		[XmlArrayItem(typeof(Label)),
        XmlArrayItem(typeof(ImageItem)), XmlArrayItem(typeof(ScrollPanel)), XmlArray(ElementName = "InactiveItems"),
		 XmlArrayItem(typeof(ColorRectangle))]
		public List<ADisplayable> InactiveItems { get; set; }
		#region NotSerializable
		/// <summary>
		/// Selektions-Texture.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		internal Texture2D SelectionTexture { get; private set; }
		/// <summary>
		/// Position dieses Elements, relativ zum Fenster.
		/// 
		/// Nützlich, wenn bereits geswitchte Menüs auf eine Auflösungs- oder Fensterveränderung reagieren müssen.
		/// </summary>
		[XmlIgnore]
		public Point Position
		{
			get; private set;
		}
		/// <summary>
		/// Gibt an, ob der Inhalt bereits geladen wurde.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public bool ContentLoaded { get; set; }
		#endregion
		#region static loaders & savers
		/// <summary>
		/// Statischer Loader für Menüs aus XML, um externe Elemente zu laden.
		/// </summary>
		/// <param name="input">Datenstrom des XML-Eingabestreams</param>
		/// <returns>Gelesenes Menü oder NULL</returns>
		public static Menu DeserializeXML(Stream input)
		{
			var xs = new XmlSerializer(typeof (Menu));
			return xs.Deserialize(input) as Menu;
		}
		/// <summary>
		/// Statischer Loader für Menüs aus XML, um externe Elemente zu laden.
		/// </summary>
		/// <param name="filename">Dateiname, der zum Laden geöffnet werden soll</param>
		/// <returns>Gelesenes Menü oder NULL</returns>
		public static Menu DeserializeXML(String filename)
		{
			using (Stream file = TitleContainer.OpenStream(filename))
				return DeserializeXML(file);
		}
		/// <summary>
		/// Statischer Loader für Menüs aus XML, um externe Elemente zu laden.
		/// </summary>
		/// <param name="filename">Dateiname, der zum Laden geöffnet werden soll</param>
		/// <param name="storage">Isoliertes Speicher-Stream auf oder NULL für globale Speicher</param>
		/// <returns>Gelesenes Menü oder NULL</returns>
		public static Menu DeserializeXML(String filename, IsolatedStorageFile storage)
		{
			using (Stream file = storage.OpenFile(filename, FileMode.Open, FileAccess.Read))
				return DeserializeXML(file);
		}
		/// <summary>
		/// Serialisiert dieses Menü zu XML.
		/// </summary>
		/// <param name="dir">Verzeichnis, in dem es geschrieben werden soll.</param>
		public void SerializeXML(String dir)
		{
			// The file name is the menu Name plus ".xml", the same form MenuManager.SaveEverithing
			// writes into its path lists.
			using (Stream file = new FileStream(Path.Combine(dir, Name + ".xml"), FileMode.Create, FileAccess.Write))
				SerializeXML(file);
		}
		/// <summary>
		/// Serialisiert dieses Menü zu XML in einen angebundenen Speicher.
		/// </summary>
		/// <param name="dir">Verzeichnis, in dem es geschrieben werden soll (relativ zum Speicher).</param>
		/// <param name="storage">Isoliertes Speicher-Stream auf oder NULL für globale Speicher</param>
		public void SerializeXML(String dir, IsolatedStorageFile storage)
		{
			using (Stream file = storage.OpenFile(Path.Combine(dir, Name + ".xml"), FileMode.Create, FileAccess.Write))
				SerializeXML(file);
		}
		/// <summary>
		/// Serialisiert dieses Menü nach XML.
		/// </summary>
		/// <param name="output">Stream, auf den XML serialisiert werden soll.</param>
		public void SerializeXML(Stream output)
		{
			var xs = new XmlSerializer(typeof (Menu));
			xs.Serialize(output, this);
		}
		#endregion
		#region Events
		/// <summary>
		/// Gewähltes Element, falls es aktualisierbar ist.
		/// </summary>
		private IUpdateableItem updatable;
		/// <summary>
		/// Wird ausgeführt, wenn dieses Menü von MenuManager aktiviert wurde.
		/// </summary>
		public void Activated()
		{
			if (MenuActivated != null) MenuActivated(this, EventArgs.Empty);
			// Marks exactly the item at SelectedItem as selected and clears the flag on all
			// others.
			for (int i = 0; i < MenuItems.Count; i++)
				MenuItems[i].IsSelected = SelectedItem == i;
		}
		/// <summary>
		/// Wird ausgeführt, wenn dieses Menü von MenuManager deaktiviert wurde.
		/// </summary>
		public void Deactivated()
		{
			if (MenuDeactivated != null) MenuDeactivated(this, EventArgs.Empty);
		}
		#endregion
		#region converters
		/// <summary>
		/// Sortierer für die Menüelemente.
		/// </summary>
		/// <param name="mi">Element</param>
		/// <returns>Sortier-Order</returns>
		private static int ItemOrderConverter(AMenuItem mi)
		{
			return mi.Order;
		}
		/// <summary>
		/// Sortierer für die inaktiven Elemente.
		/// </summary>
		/// <param name="d">Element</param>
		/// <returns>Sortier-Order</returns>
		private static int DisplOrderConverter(ADisplayable d)
		{
			return d.Order;
		}
		#endregion
		#region implementation
		/// <summary>
		/// Lädt den Inhalt dieses Menüs.
		/// </summary>
		/// <param name="loader">Zu nutzender Ladeprozess für Inhalte.</param>
		public void LoadContent(ContentManager loader)
		{
			if (ContentLoaded) return;
			// Items are sorted by Order first. SelectedItem and every later index therefore refer
			// to the sorted list, not the XML order.
			MenuItems = MenuItems.OrderBy(ItemOrderConverter).ToList();
			InactiveItems = InactiveItems.OrderBy(DisplOrderConverter).ToList();
			foreach (AMenuItem mi in MenuItems)
			{
				mi.Owner = this;
				mi.LoadContent(loader);
			}
			foreach (ADisplayable d in InactiveItems)
				d.LoadContent(loader);
			if (SoundPushed != null) SoundPushed.LoadContent(loader);
			if (SoundSelected != null) SoundSelected.LoadContent(loader);
			// An out-of-range SelectedItem falls back to 0, and that item is marked when Activated
			// runs.
			if (SelectedItem >= 0 && SelectedItem < MenuItems.Count)
				MenuItems[SelectedItem].IsSelected = true;
			else SelectedItem = 0;
			// Only the alpha of SelectedItemBackground is used; the texture itself is white.
			SelectionTexture = MenuHelper.CreateFillTexture(SelectedItemBackground.A);
			ContentLoaded = true;
			// Indexing an empty list would throw, so updatable stays null when there are no items.
			if (MenuItems.Count > 0) updatable = MenuItems[SelectedItem] as IUpdateableItem;
		}
        /// <summary>
        /// Zeichnet das Menü.
        /// </summary>
        /// <param name="spriteBatch">Wirt-Spritebatch-Inhalt.</param>
        /// <param name="tint">Tünchefarbe.</param>
		public void Draw(SpriteBatch spriteBatch, Color tint)
		{
			foreach (ADisplayable d in InactiveItems)
				d.DrawVisible(spriteBatch, tint);
			foreach (AMenuItem mi in MenuItems)
			{
				// Disabled items are still drawn, but tinted SlateGray instead of the given tint.
				if (mi.IsEnabled) mi.DrawVisible(spriteBatch, tint);
				else mi.DrawVisible(spriteBatch,
				                    Color.SlateGray);
			}
		}
		/// <summary>
		/// Aktualisiert das Menü.
		/// </summary>
		/// <param name="gameTime">Spielzeit</param>
		public void Update(GameTime gameTime)
		{
			// Inactive items keep updating even when navigation is ignored.
			foreach (ADisplayable d in InactiveItems)
				if (d is IUpdateableItem) (d as IUpdateableItem).Update(gameTime);
			if (IgnoreNavigation) return;
			// Back is checked first and ends the frame, so no other input is handled once it
			// fires.
			if (MenuManager.Current.HitTest(Keys.Escape) || MenuManager.Current.HitTest(Buttons.Back) ||
				MenuManager.Current.HitTest(PCGamePadButtons.Back))
			{
				MenuManager.Current.Back();
				return;
			}
			// Only one of Down, Up or Enter is handled per frame, in that priority. Held Enter or
			// Start repeats only after more than 61 update cycles since the last accepted hit.
			if (MenuManager.Current.HitTest(Keys.Down) || MenuManager.Current.HitTest(Buttons.DPadDown) ||
				MenuManager.Current.HitTest(PCGamePadButtons.DPadDown))
				NextItem();
			else if (MenuManager.Current.HitTest(Keys.Up) || MenuManager.Current.HitTest(Buttons.DPadUp) ||
					 MenuManager.Current.HitTest(PCGamePadButtons.DPadUp))
				PreviousItem();
			else if (MenuManager.Current.HitTest(Keys.Enter, 61) || MenuManager.Current.HitTest(Buttons.Start, 61) ||
					 MenuManager.Current.HitTest(PCGamePadButtons.A))
			{
				ActionPerformed();
				return;
			}
			if (updatable != null) updatable.Update(gameTime);
			// i counts every item, including skipped ones, so it always equals the index in
			// MenuItems.
			int i = 0;
			foreach (AMenuItem mi in MenuItems)
			{
				if (mi.Visible && mi.IsEnabled)
					if (MenuManager.Current.TapTest(mi.Bounds) || MenuManager.Current.MouseUpTest(mi.Bounds))
					{
						// TraverseItems ignores a move of zero, so tapping the already selected
						// item only triggers its action.
						TraverseItems(i - SelectedItem);
						if (mi.Action != null) ActionPerformed();
						return;
					}
				i++;
			}
		}
		/// <summary>
		/// Führt die Aktion für den gegenwärtig gewählten Eintrag aus.
		/// </summary>
		public void ActionPerformed()
		{
			ActionPerformed(MenuItems[SelectedItem]);
		}
		/// <summary>
		/// Führt die Aktion für die gegebenen Menüeinträge aus.
		/// </summary>
		/// <param name="mi">Eintrag, für dessen MenuItemAction-Referenz eine Aktion ausgeführt werden soll</param>
		public void ActionPerformed(AMenuItem mi)
		{
			if (mi.Action == null) return;
			// Errors from the reflected call are written to stderr and swallowed, so a failing
			// action does not stop the menu loop.
			try
			{
				if (mi.PlayPushedSound && SoundPushed != null)
					SoundPushed.Play();
				#region call static methods
				{
					switch (mi.Action.Target)
					{
						// "Manager" and any unlisted target fall through to a call on the current
						// MenuManager.
						case "Manager":
							break;
						case "Game":
							mi.Action.Perform(MenuManager.Current.Game);
							return;
						case "this":
							mi.Action.Perform(mi);
							return;
						case "MusicPlayer":
							mi.Action.PerformStatic(typeof (ExternalClasses.Sounds.MusicPlayer));
							return;
						case "MediaPlayer":
							mi.Action.PerformStatic(typeof(MediaPlayer));
							return;
					}
				}
				#endregion
				mi.Action.Perform(MenuManager.Current);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(String.Format("INVOCATION FAILURE: {0}.{1}({2})\n{3}", mi.Action.Target, mi.Action.Method, mi.Action.Param, e));
			}
		}
		/// <summary>
		/// Wechselt im Menü zum nächsten Eintrag.
		/// </summary>
		public void NextItem()
		{
			TraverseItems(1);
		}
		/// <summary>
		/// Wechselt im Menü zum vorherigen Eintrag.
		/// </summary>
		public void PreviousItem()
		{
			TraverseItems(-1);
		}
		private bool HasEnabledItems { get { return MenuItems.Count(ami => ami.IsEnabled) > 0; } }
		/// <summary>
		/// Wechselt im Menü zum anderen Eintrag. (experimentell)
		/// </summary>
		/// <param name="selectionMove">Menge an Einträgen.</param>
		public void TraverseItems(int selectionMove)
		{
			if (selectionMove == 0 || !HasEnabledItems) return;
			// Selection wraps around. The C# remainder keeps the sign, so with 5 items, moving -1
			// from 0 gives -1, which is corrected to 4.
			int s = (SelectedItem + selectionMove) % MenuItems.Count;
			if (s < 0) s += MenuItems.Count;
			// A disabled target is skipped by retrying one step further in the same direction.
			// Since at least one item is enabled, one is reached within a full round.
			if (!MenuItems[s].IsEnabled)
			{
				if (selectionMove > 0) TraverseItems(selectionMove + 1);
				else TraverseItems(selectionMove - 1);
				return;
			}
			// The old item is left and the deactivation event fires before SelectedItem changes,
			// so handlers still see the previous index.
			AMenuItem last = MenuItems[SelectedItem];
			last.IsSelected = false;
			last.ItemLeft();
			if (MenuItemDeactivated != null)
				MenuItemDeactivated(last);
			SelectedItem = s;
			MenuItems[SelectedItem].IsSelected = true;
			updatable = MenuItems[SelectedItem] as IUpdateableItem;
			if (SoundSelected != null) SoundSelected.Play();
			MenuItems[SelectedItem].ItemSelected();
			if (MenuItemActivated != null)
				MenuItemActivated(MenuItems[SelectedItem]);
		}
		/// <summary>
		/// (IDisposable) Gibt den geladenen Speicher dieses Menüs frei.
		/// </summary>
		public void Dispose()
		{
			if (!ContentLoaded) return;
			foreach (AMenuItem mi in MenuItems)
				mi.Dispose();
			foreach (ADisplayable d in InactiveItems)
				d.Dispose();
			SelectionTexture.Dispose();
			// The empty catches let a menu without sounds finish disposing.
			try
			{
				SoundPushed.Dispose();
			}
			catch
			{ }
			try
			{
				SoundSelected.Dispose();
			}
			catch
			{ }
			ContentLoaded = false;
		}
		/// <summary>
		/// Wird ausgeführt, wenn die Auflösung geändert wird.
		/// </summary>
		/// <param name="deltaRatioX">Skalierungsverhältnis X (Neu / Alt)</param>
		/// <param name="deltaRatioY">Skalierungsverhältnis Y (Neu / Alt)</param>
		public void Resized(double deltaRatioX, double deltaRatioY)
		{
			foreach (AMenuItem mi in MenuItems)
				mi.Resized(deltaRatioX, deltaRatioY);
			foreach (ADisplayable d in InactiveItems)
				d.Resized(deltaRatioX, deltaRatioY);
			// Position is kept in window coordinates, so it scales along with the items.
			Position = Position.Scale(deltaRatioX, deltaRatioY);
		}
		/// <summary>
		/// Wird ausgeführt, wenn alle Elemente verschoben werden müssen.
		/// </summary>
		/// <param name="delta">Verschiebung um (dx, dy)</param>
		public void Move(Point delta)
		{
			// A zero delta skips the walk over all items.
			if (delta == Point.Zero) return;
			foreach (AMenuItem mi in MenuItems)
				mi.Move(delta);
			foreach (ADisplayable d in InactiveItems)
				d.Move(delta);
			Position = Position.DeltaPlus(delta);
		}
		/// <summary>
		/// Verschiebt das Fenster auf die gegebene Position.
		/// </summary>
		/// <param name="newPosition">Neue obere-linke (x,y)-Position.</param>
		public void SetPosition(Point newPosition)
		{
			Point delta = newPosition.Delta(Position);
			Move(delta);
		}
		#endregion
	}
}
