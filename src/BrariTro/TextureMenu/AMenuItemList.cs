using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using BrariTro.TextureMenu.Configuration;
using BrariTro.Util;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
namespace BrariTro.TextureMenu
{
	/// <summary>
	/// Basis-Klasse für Listen von Elementen in Menüs.
	/// </summary>
	[Serializable, XmlInclude(typeof(SoundItem))]
	public abstract class AMenuItemList<T> : AMenuItem, IUpdateableItem
	{
		/// <summary>
		/// Liste an Objekten, die genutzt werden kann.
		/// </summary>
		[XmlArrayItem(ElementName = "Item"), XmlArray, Category("Content")]
		public List<T> Options { get; set; }
		/// <summary>
		/// Index des aktuell gewählten Eintrages in der Liste.
		/// Verweist auf Options[SelectedIndex].
		/// </summary>
		[XmlAttribute, Category("Content")]
		public int SelectedIndex { get; set; }
		/// <summary>
		/// Farbe beim Zeichnen.
		/// </summary>
		[XmlElement, Category("Colors"), Editor(typeof(ColorEditor), typeof(UITypeEditor)),
         EditorBrowsable(EditorBrowsableState.Always)]
		public Color TextColor { get; set; }
		/// <summary>
		/// Farbe beim Zeichnen eines selektierten Items.
		/// </summary>
		[XmlElement, Category("Colors"), Editor(typeof(ColorEditor), typeof(UITypeEditor)),
		 EditorBrowsable(EditorBrowsableState.Always)]
		public Color SelectionColor { get; set; }
        /// <summary>
        /// Sound, der beim Selektionswechsel im Eintrag abgespielt wird.
        /// </summary>
		[XmlElement, Category("Behaviour"), TypeConverter(typeof(ExpandableObjectConverter))]
		public SoundItem SelectionSound { get; set; }
		/// <summary>
		/// Gibt an, ob der Parameter des zu ladenden Actions nicht gesetzt werden soll.
		/// </summary>
		[XmlAttribute,
		 Category("Behaviour")]
		public bool IgnoreParam { get; set; }
		protected Rectangle prevItemBounds, nextItemBounds;
		protected int allowHDrag;
		/// <summary>
		/// Inset in pixels. InlineTextureList scales it when the item is resized.
		/// </summary>
		protected Point offset = new Point(5, 5);

		public AMenuItemList()
		{
			PlayPushedSound = false;
		}

		public virtual void NextItem()
		{
			TraverseItems(1);
		}
		public virtual void PreviousItem()
		{
			TraverseItems(-1);
		}
		public virtual void TraverseItems(int selectionMove)
		{
			// With a null or empty list nothing moves, no sound plays and Param is left untouched.
			if (Options == null || Options.Count == 0) return;
			// C# % keeps the sign of the left operand, so -1 % 3 is -1. The loop below adds Count
			// until the index is back in 0..Count-1, e.g. index 0 moved by -1 with 3 options gives
			// 2.
			SelectedIndex = (SelectedIndex + selectionMove) % Options.Count;
			while (SelectedIndex < 0) SelectedIndex += Options.Count;
			if (SelectionSound != null)
				SelectionSound.Play();
			// The action receives the selected option's ToString as its Param unless IgnoreParam
			// is set.
			if (Action != null && !IgnoreParam && Options.Count > 0) Action.Param = Options[SelectedIndex].ToString();
		}
		public virtual void Update(GameTime gt)
		{
			if (!IsEnabled) return;
			// Left is checked first, so a frame that triggers both Left and Right only moves back.
			if (MenuManager.Current.HitTest(Keys.Left, MenuManager.Current.cycles) ||
				MenuManager.Current.MouseUpTest(prevItemBounds)) PreviousItem();
			else if (MenuManager.Current.HitTest(Keys.Right, MenuManager.Current.cycles) ||
					 MenuManager.Current.MouseUpTest(nextItemBounds))
				NextItem();
		}

		public override void Move(Point delta)
		{
			base.Move(delta);
			// The arrow hit areas are absolute screen rectangles and must follow the item when it
			// moves.
			nextItemBounds = nextItemBounds.OffsetXY(delta.X, delta.Y);
			prevItemBounds = prevItemBounds.OffsetXY(delta.X, delta.Y);
		}
	}
}
