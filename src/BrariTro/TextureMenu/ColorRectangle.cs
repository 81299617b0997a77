/*
 * A serializable menu element fills its Bounds with one solid colour, drawn from a fill texture
 * built from Background the first time content is loaded.
 */
using System;
using System.Drawing.Design;
using BrariTro.TextureMenu.Configuration;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace BrariTro.TextureMenu
{
    [Serializable]
    public class ColorRectangle : ADisplayable
    {
        [NonSerialized]
        private Texture2D texture;

        [XmlElement]
        public Color Background { get; set; }

        public override void LoadContent(ContentManager loader)
        {
            if (!ContentLoaded)
            {
                // The texture captures Background at load time, so a later colour change shows
                // only after Dispose and another LoadContent.
                this.texture = MenuHelper.CreateFillTexture(Background);
                ContentLoaded = true;
            }
        }

        public override void Draw(SpriteBatch spriteBatch, Color tint)
        {
            spriteBatch.Draw(texture, Bounds, tint);
        }

        public override void Dispose()
        {
            if (ContentLoaded)
                texture.Dispose();
            ContentLoaded = false;
        }
    }
}
