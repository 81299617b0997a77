/*
 * Draws a texture as a background layer and slides it sideways on each update. Bounds is the
 * shared state: LoadContent sets it for height-fitted layers, Resized rescales it, and Update and
 * Move shift it. Texture stays null until LoadContent runs, so Draw must come after it.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using BrariTro.Episode1.Levels;
using BrariTro.TextureMenu.Configuration;
using BrariTro.Util;

namespace BrariTro.TextureMenu
{
    public class BackgroundLayer : IDisplayable, ILoadable, IDisposable, IUpdateableItem
    {
        [Category("Path"), EditorBrowsable(EditorBrowsableState.Always),
            Editor(typeof(ContentPathEditor), typeof(UITypeEditor)), XmlElement]
        public string TexturePath { get; set; }

        [XmlElement]
        public int MoveCoefficient { get; set; }

        [XmlAttribute]
        public int Order { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement]
        public int Direction { get; set; }

        [XmlAttribute]
        public bool FitToHeight { get; set; }

        [XmlElement]
        public Rectangle Bounds { get; set; }

        [XmlIgnore]
        public Texture2D Texture { get; private set; }

        [Browsable(false), XmlIgnore]
        public bool ContentLoaded { get; set; }

        public void LoadContent(ContentManager loader)
        {
            if (!ContentLoaded)
            {
                // Guarded by ContentLoaded, so repeated calls load only once; Dispose clears the
                // flag, so a later call loads again.
                Texture = loader.Load<Texture2D>(TexturePath);
                ContentLoaded = true;
                
                // A height-fitted layer gets a width of Texture.Width times MenuManager.ScaleX and
                // the full viewport height.
                if(FitToHeight)
                    Bounds = new Rectangle(0, 0, (int)(Texture.Width * MenuManager.ScaleX), FitToHeight ?
                        MenuManager.Current.GraphicsDevice.Viewport.Height : Texture.Height);
            }
        }
        
        public void Dispose()
        {
            if (ContentLoaded) { 
                Texture.Dispose(); 
                ContentLoaded = false;
            }
        }

        public void Draw(SpriteBatch spriteBatch, Color tint)
        {
            spriteBatch.Draw(Texture, Bounds, tint);
        }

        public virtual void Resized(double ratioXdelta, double ratioYdelta)
        {
            if (FitToHeight)
            {
                if (Direction > 0)
                {
                    // A moving layer starts left of the screen by about 60 updates' worth of
                    // movement: viewport width 800 and MoveCoefficient 400 give a shift of 120,
                    // while Update moves it 2 pixels per call.
                    var shift = (int)Math.Ceiling(
                        60d * MenuManager.Current.GraphicsDevice.Viewport.Width / MoveCoefficient);

                    Bounds = new Rectangle(-shift, 0, (int)(Bounds.Width * ratioXdelta),
                        MenuManager.Current.GraphicsDevice.Viewport.Height);
                }
                else
                    Bounds = new Rectangle(0, 0, (int)(Bounds.Width * ratioXdelta),
                        MenuManager.Current.GraphicsDevice.Viewport.Height);
            } else
            Bounds = Bounds.ScaleXY(ratioXdelta, ratioYdelta);
        }

        public virtual void Move(Point delta)
        {
            // Rectangle is a struct, so the offset is applied to a copy that is then assigned
            // back; offsetting Bounds directly would change only a temporary.
            var bounds = Bounds;
            bounds.Offset(delta);
            Bounds = bounds;
        }

        public virtual void Update(GameTime gt)
        {
            // This is integer division, so MoveCoefficient must be nonzero; with Direction 1,
            // width 800 and MoveCoefficient 300 the step is 2, not 2.67.
            var move = Direction * MenuManager.Current.GraphicsDevice.Viewport.Width / MoveCoefficient;

            Bounds = Bounds.OffsetXY(move);
        }
    }
}
