/*
 * An inline option list over ModelPreset values draws the selected preset's Preview texture inset
 * from its Bounds by offset on every side. It loads every preset's content together with its own
 * and rescales the inset when resized.
 */
using System;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using BrariTro.TextureMenu.Configuration;
using BrariTro.Episode1.Configuration;
using BrariTro.Util;
using Microsoft.Xna.Framework.Graphics;
using System.Windows.Forms;

namespace BrariTro.TextureMenu
{
    [Serializable]
    public class InlineTextureList : InlineList<ModelPreset>
    {
        internal override void DrawItem(SpriteBatch spriteBatch, Color tint)
        {
            if (HasValues)
            {
                Rectangle target = new Rectangle(Bounds.X + offset.X, Bounds.Y + offset.Y, Bounds.Width - 2 * offset.X, Bounds.Height - 2 * offset.Y);                

                spriteBatch.Draw(SelectedValue.Preview, target, tint);
            }
        }

        public override void LoadContent(Microsoft.Xna.Framework.Content.ContentManager loader)
        {
            // Presets are loaded before base.LoadContent, and only while ContentLoaded is still
            // false.
            if (!ContentLoaded) Options.ForEach(mp => mp.LoadContent(loader));
            base.LoadContent(loader);
        }

        public override void Resized(double ratioX, double ratioY)
        {
            base.Resized(ratioX, ratioY);

            // The inset is passed through Scale with the same ratios as Bounds, after
            // base.Resized.
            offset = offset.Scale(ratioX, ratioY);
        }
    }
}
