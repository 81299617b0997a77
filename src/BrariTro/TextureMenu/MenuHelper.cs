/*
 * Static drawing helpers for the menu, all built on 1x1 textures that SpriteBatch stretches:
 * filled rectangles, borders made of four strips, arrows and aligned text. The shared white
 * FillTexture is created on first use. Each CreateFillTexture overload without a GraphicsDevice
 * reads the device from MenuManager.Current, so a current menu manager must exist before they or
 * FillTexture are used.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using BrariTro.Util;

namespace BrariTro.TextureMenu
{

    public class MenuHelper
    {
        /// <summary>
        /// The texture is opaque white, so the color passed to Draw alone decides what appears.
        /// </summary>
        public static Texture2D FillTexture
        {
            get
            {
                if (fillTexture == null)
                {
                    fillTexture = CreateFillTexture(255);
                }
                return fillTexture;
            }
        }

        private static Texture2D fillTexture;

        public static void DrawText(SpriteBatch spriteBatch, SpriteFont font, string text, Color textColor,
            Rectangle bounds, TextAlignment alignment, bool rescale)
        {
            // With rescale, the text is scaled by the manager's ScaleX and ScaleY. Width is
            // measured at that scale, so alignment works in drawn pixels.
            var scale = rescale ? new Vector2((float)MenuManager.ScaleX, (float)MenuManager.ScaleY) : Vector2.One;
            int textWidth = (int)(font.MeasureString(text).X * scale.X);
            var p = font.CenterString(text, bounds, scale.X, scale.Y);

            // Only X changes here; Y, and X for any other alignment, stay as CenterString gave
            // them. With bounds X 10 and width 100, 60-pixel text lands at 10 for Left and 50 for
            // Right. 150-pixel text lands at -40 for Left and 10 for Right, so wide text ends or
            // starts at the far edge.
            switch (alignment)
            {
                case TextAlignment.Left:
                    if (textWidth <= bounds.Width)
                        p.X = bounds.X;
                    else
                        p.X = bounds.X + bounds.Width - textWidth;
                    break;
                case TextAlignment.Right:
                    if (textWidth <= bounds.Width)
                        p.X = bounds.X + bounds.Width - textWidth;
                    else
                        p.X = bounds.X;
                    break;
            }
            spriteBatch.DrawString(font, text, p, textColor, 0, Vector2.Zero, scale.Y, SpriteEffects.None, 0);
        }


        /// <summary>
        /// Creates a 1x1 white texture
        /// </summary>
        public static Texture2D CreateFillTexture()
        {
            return CreateFillTexture(Color.White, MenuManager.Current.GraphicsDevice);
        }

        public static Texture2D CreateFillTexture(byte alpha)
        {
            return CreateFillTexture(new Color(255, 255, 255, (int)alpha), MenuManager.Current.GraphicsDevice);
        }

        /// <summary>
        /// Creates a 1x1 texture from the fill color
        /// </summary>
        public static Texture2D CreateFillTexture(Color fillColor, GraphicsDevice device)
        {
            Texture2D texture = new Texture2D(device, 1, 1);
            // SpriteBatch's default blending expects premultiplied alpha, so the color is
            // converted: (255,255,255,128) becomes about (128,128,128,128).
            texture.SetData<Color>(
                new Color[] { Color.FromNonPremultiplied(fillColor.R, fillColor.G, fillColor.B, fillColor.A) }
            );
            return texture;
        }

        public static Texture2D CreateFillTexture(Color fillColor)
        {
            return CreateFillTexture(fillColor, MenuManager.Current.GraphicsDevice);
        }

        public static void FillRectangle(SpriteBatch spriteBatch, Texture2D texture, Rectangle bounds, Color fillColor)
        {
            spriteBatch.Draw(texture, bounds, fillColor);
        }

        public static void FillRectangle(SpriteBatch spriteBatch, Rectangle bounds, Color fillColor)
        {
            spriteBatch.Draw(FillTexture, bounds, fillColor);
        }

        public static void DrawLine(SpriteBatch spriteBatch, Vector2 p1, Vector2 p2, int height, Color fill)
        {
            // The angle points from p2 toward p1, and the rectangle rotates about its top-left
            // corner at p2, so the dist-long strip runs from p2 to p1. With p1 (100,0) and p2
            // (0,0), rot is 0 and the strip covers x 0 to 100.
            float rot = (float)Math.Atan2(p1.Y - p2.Y, p1.X - p2.X);
            int dist = (int)Math.Round(Vector2.Distance(p1, p2));
            spriteBatch.Draw(
                            FillTexture,
                            new Rectangle((int)p2.X, (int)p2.Y, dist, height),
                            default(Rectangle?),
                            fill,
                            rot,
                            Vector2.Zero,
                            SpriteEffects.None,
                            0);

            // Two 20-pixel strokes, turned 22.5 degrees to either side of the line, meet at p2 and
            // form an arrowhead there.
            spriteBatch.Draw(
                            FillTexture,
                            new Rectangle((int)p2.X, (int)p2.Y, 20, height - 1),
                            default(Rectangle?),
                            fill,
                            rot + MathHelper.Pi / 8,
                            Vector2.Zero,
                            SpriteEffects.None,
                            0);
            spriteBatch.Draw(
                        FillTexture,
                        new Rectangle((int)p2.X, (int)p2.Y, 20, height - 1),
                        default(Rectangle?),
                        fill,
                        rot - MathHelper.Pi / 8,
                        Vector2.Zero,
                        SpriteEffects.None,
                        0);
        }

        /// <summary>
        /// All four strips lie outside rect, and the side strips are 2*width taller to fill the
        /// corners. Rect (10,10,50,20) at width 2 gives top (10,8,50,2), bottom (10,30,50,2), left
        /// (8,8,2,24) and right (60,8,2,24).
        /// </summary>
        public static void DrawBorder(SpriteBatch spriteBatch, Texture2D texture, Rectangle rect, Color color, int width)
        {
            FillRectangle(spriteBatch, texture, new Rectangle(rect.X, rect.Y - width, rect.Width, width), color);
            FillRectangle(spriteBatch, texture, new Rectangle(rect.X, rect.Bottom, rect.Width, width), color);
            FillRectangle(spriteBatch, texture, new Rectangle(rect.X - width, rect.Y - width, width, rect.Height + 2*width), color);
            FillRectangle(spriteBatch, texture, new Rectangle(rect.Right, rect.Y - width, width, rect.Height + 2 * width), color);
        }

        public static void DrawBorder(SpriteBatch spriteBatch, Rectangle rect, Color color, int width)
        {
            DrawBorder(spriteBatch, FillTexture, rect, color, width);
        }

        public static SpriteFont LoadFontOrDefault(ContentManager content, string fontpath)
        {
            // A null, empty or whitespace-only path falls back to the manager's NormalFont.
            if (fontpath != null && fontpath.Trim() != string.Empty)
                return content.Load<SpriteFont>(fontpath);
            else
                return MenuManager.Current.NormalFont;
        }
    }
}
