/*
 * Draws a menu button as a filled rectangle with text, an optional selection frame, a press
 * highlight and an inset border. LoadContent must run before Draw, because it builds the fill
 * texture and the font that Draw uses. Dispose frees the texture and clears ContentLoaded, so a
 * later LoadContent builds it again. Update sets drawhighlight every frame from the menu manager's
 * tap and mouse tests, and ItemLeft clears it.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using BrariTro.TextureMenu.Configuration;
using BrariTro.Episode1.Levels;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace BrariTro.TextureMenu
{
    [Serializable]
    public class Button : AMenuItem, IUpdateableItem
    {
        [NonSerialized]
        SpriteFont font;
        [NonSerialized]
        Texture2D fill;
        /// <summary>
        /// True while the button is being pressed. Update sets it, ItemLeft clears it and Draw
        /// reads it.
        /// </summary>
        protected bool drawhighlight;

        [Category("Path"), Editor(typeof(ContentPathEditor), typeof(UITypeEditor)), EditorBrowsable(EditorBrowsableState.Always)]
        [XmlElement]
        public string FontPath
        {
            get;
            set;
        }

        public string Text
        {
            get;
            set;
        }

        [Category("Design")]
        [XmlAttribute("Alignment")]
        public TextAlignment Alignment
        {
            get;
            set;
        }

        [Category("Colors"), Editor(typeof(ColorEditor), typeof(UITypeEditor)), EditorBrowsable(EditorBrowsableState.Always)]
        [XmlElement]
        public Color TextColor
        {
            get;
            set;
        }

        [Category("Colors"), Editor(typeof(ColorEditor), typeof(UITypeEditor)), EditorBrowsable(EditorBrowsableState.Always)]
        [XmlElement]
        public Color BorderColor
        {
            get;
            set;
        }

        public int BorderWidth
        {
            get;
            set;
        }

        [Category("Colors"), Editor(typeof(ColorEditor), typeof(UITypeEditor)), XmlElement]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Color BackgroundColor
        {
            get;
            set;
        }

        [Category("Colors"), Editor(typeof(ColorEditor), typeof(UITypeEditor)), XmlElement]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Color Highlight
        {
            get;
            set;
        }

        #region ILoadable Members

        public override void LoadContent(ContentManager loader)
        {
            // The ContentLoaded guard stops repeated calls from creating another fill texture. A
            // Highlight left as Transparent is replaced by WhiteSmoke, so a press still shows.
            if (!ContentLoaded)
            {
                fill = MenuHelper.CreateFillTexture(BackgroundColor);
                font = MenuHelper.LoadFontOrDefault(loader, FontPath);

                if (Highlight == Color.Transparent)
                    Highlight = Color.WhiteSmoke;

                ContentLoaded = true;
            }
        }
        #endregion

        #region IDisplayable Members

        /// <summary>
        /// Layers are drawn in this order, each over the last: background, selection frame, press
        /// highlight, text, then the inner border.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, Color tint)
        {
            spriteBatch.Draw(fill, Bounds, tint);
            if (IsSelected)
                MenuHelper.DrawBorder(spriteBatch, Bounds, Owner.SelectedItemBackground, 5);
            if (drawhighlight)
                MenuHelper.FillRectangle(spriteBatch, Bounds, Highlight);
            MenuHelper.DrawText(spriteBatch, font, Text, TextColor, Bounds, Alignment, Resizable);
            // DrawBorder paints outside the rectangle it gets, so insetting by BorderWidth puts
            // the border inside Bounds. Bounds (0,0,100,40) with width 2 gives (2,2,96,36), and
            // its border covers exactly the outer two pixels of Bounds.
            if (BorderWidth > 0)
                MenuHelper.DrawBorder(spriteBatch, new Rectangle(Bounds.X + BorderWidth, Bounds.Y + BorderWidth, Bounds.Width - 2 * BorderWidth, Bounds.Height - 2 * BorderWidth), BorderColor, BorderWidth);
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            // The fill texture is the one resource created in LoadContent, so it is the one
            // disposed here.
            if (ContentLoaded)
            {
                fill.Dispose();
                ContentLoaded = false;
            }
        }

        #endregion

        #region AMenuItem Members

        public override void ItemLeft()
        {
            drawhighlight = false;
        }

        #endregion

        #region IUpdateableItem Members

        public void Update(GameTime gt)
        {
            drawhighlight = MenuManager.Current.TapTest(Bounds) || MenuManager.Current.MouseDownTest(Bounds);
        }
        #endregion
    }
}
