/*
 * A serializable menu element draws one texture, either stretched over its Bounds or, with
 * FitToSize, scaled uniformly and centred inside them. The drawing rectangle is cached in
 * textureBounds. It is recomputed whenever the texture is assigned or the item is resized or
 * moved, so it follows the current Bounds. LoadContent loads the texture from TexturePath, and
 * Draw can override the tint's alpha with Alpha.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using BrariTro.Episode1.Configuration;
using BrariTro.Episode1.Levels;
using BrariTro.Util;
using System.ComponentModel;
using System.Drawing.Design;

namespace BrariTro.TextureMenu
{
    [Serializable]
    public class ImageItem : ADisplayable
    {
        [NonSerialized]
        private Texture2D texture;
        private Rectangle textureBounds;

        [XmlElement]
        [Category("Path"), Editor(typeof(ContentPathEditor), typeof(UITypeEditor)), EditorBrowsable(EditorBrowsableState.Always)]
        public string TexturePath { get; set; }
        [XmlElement]
        public byte? Alpha { get; set; }
        [XmlAttribute]
        public bool FitToSize { get; set; }

        [XmlIgnore]
        public Texture2D Texture
        {
            get
            {
                return texture;
            }
            set
            {
                this.texture = value;
                this.ComputeTextureBounds();
            }
        }

        public override void LoadContent(ContentManager loader)
        {
            if (!ContentLoaded)
            {
                try
                {
                    // A blank or missing path leaves the item without a texture but still marks
                    // content as loaded; Draw then draws nothing.
                    if(this.TexturePath != null && this.TexturePath.Trim() != String.Empty)
                        Texture = loader.Load<Texture2D>(this.TexturePath);
                    ContentLoaded = true;
                }
                catch (Exception e)
                {
                    // On failure the error is written to standard error and ContentLoaded stays
                    // false, so the next LoadContent tries again.
                    Console.Error.WriteLine(String.Format("LOAD FAILURE: {0}\n{1}", TexturePath, e));
                }
            }
        }

        public override void Dispose()
        {
            if (ContentLoaded)
            {
                if (this.texture != null)
                    this.texture.Dispose();
                ContentLoaded = false;
            }
        }

        protected void ComputeTextureBounds()
        {
            // Without a texture, the previous textureBounds is kept.
            if (this.texture != null)
            {
                if (FitToSize)
                {
                    double w = (double)Bounds.Width / texture.Width;
                    double h = (double)Bounds.Height / texture.Height;

                    // The smaller of the two scale factors keeps the whole image inside Bounds
                    // with its aspect ratio. For Bounds of 200 by 100 and a 50 by 50 texture, w is
                    // 4 and h is 2. The image becomes 100 by 100, offset 50 horizontally and 0
                    // vertically.
                    double ratio = Math.Min(h, w);

                    int width = (int)(texture.Width * ratio);
                    int height = (int)(texture.Height * ratio);

                    int wOffset = (Bounds.Width - width) / 2;
                    int hOffset = (Bounds.Height - height) / 2;

                    this.textureBounds = new Rectangle(Bounds.X + wOffset, Bounds.Y + hOffset, width, height);
                }
                else
                {
                    this.textureBounds = Bounds;
                }
            }
        }

        public override void Resized(double ratioX, double ratioY)
        {
            base.Resized(ratioX, ratioY);
            this.ComputeTextureBounds();
        }

        public override void Move(Point delta)
        {
            base.Move(delta);
            this.ComputeTextureBounds();
        }

        public override void Draw(SpriteBatch spriteBatch, Color tint)
        {
            // tint is a local copy, so the alpha override affects only this draw.
            if(Alpha != null)
                tint.A = Alpha.Value;
            if (texture != null)
                spriteBatch.Draw(texture, textureBounds, tint);
        }
    }
}
