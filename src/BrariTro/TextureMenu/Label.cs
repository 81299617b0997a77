/*
 * A serializable text label draws its Text inside Bounds with the configured font, colour and
 * alignment, optionally over a solid Background fill. LoadContent resolves the font from FontPath
 * through MenuHelper.LoadFontOrDefault and builds the fill texture once. Draw depends on both, and
 * Dispose releases only the texture.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using BrariTro.Episode1.Configuration;
using BrariTro.Episode1.Levels;
using BrariTro.Util;
using System.ComponentModel;
using BrariTro.TextureMenu.Configuration;
using System.Drawing.Design;

namespace BrariTro.TextureMenu
{
    [Serializable]
    public class Label : ADisplayable
    {
        [NonSerialized]
        private SpriteFont font;
        [NonSerialized]
        private Texture2D texture;

        #region Public Properties
        [XmlAttribute]
        [Category("Path"), Editor(typeof(ContentPathEditor), typeof(UITypeEditor)), EditorBrowsable(EditorBrowsableState.Always)]
        public string FontPath { get; set; }

        [XmlAttribute]
        [Category("Design")]
        public bool DrawBackground { get; set; }

        [XmlAttribute]
        [Category("Design")]
        public TextAlignment Alignment { get; set; }

        [XmlElement]
        [Category("Content")]
        public string Text { get; set; }

        [XmlElement]
        [Category("Colors"), Editor(typeof(ColorEditor), typeof(UITypeEditor)), EditorBrowsable(EditorBrowsableState.Always)]
        public Color TextColor { get; set; }

        [XmlElement]
        [Category("Colors"), Editor(typeof(ColorEditor), typeof(UITypeEditor)), EditorBrowsable(EditorBrowsableState.Always)]
        public Color Background { get; set; }
        #endregion

        public Label() { }

        public override void LoadContent(ContentManager loader)
        {
            if (!ContentLoaded)
            {
                font = MenuHelper.LoadFontOrDefault(loader, FontPath);
                // The fill texture is built even when DrawBackground is false, and it keeps the
                // Background colour from load time.
                texture = MenuHelper.CreateFillTexture(Background);
                ContentLoaded = true;
            }
        }

        public override void Dispose()
        {
            if (ContentLoaded)
                texture.Dispose();

            // ContentLoaded is cleared even when nothing was loaded, so the next LoadContent
            // rebuilds both the font and the texture.
            ContentLoaded = false;
        }

        public override void Draw(SpriteBatch spriteBatch, Color tint)
        {
            if (DrawBackground)
                spriteBatch.Draw(texture, Bounds, tint);

            // Resizable is passed to DrawText together with the alignment. The text is drawn after
            // the background so it sits on top.
            MenuHelper.DrawText(spriteBatch, font, Text, TextColor, Bounds, Alignment, Resizable);
        }
    }
}
