/*
 * Holds a list of displayables and scrolls them vertically across the panel at Speed pixels per
 * second. Load, dispose, draw, resize and move calls are passed on to every item, so Items must be
 * non-null. Start and End are offsets from the panel's own top or left edge, and they are rescaled
 * along with the panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using BrariTro.Util;

namespace BrariTro.TextureMenu
{
    [Serializable]
    public class ScrollPanel : ADisplayable, IUpdateableItem
    {
        public enum ScrollDirection { DownUp, UpDown, LeftRight, RightLeft }

        /// <summary>
        /// Carries the fraction of a pixel between updates, so slow speeds still move.
        /// </summary>
        float remainder;

        [Category("Design")]
        public int Start { get; set; }

        [Category("Design")]
        public int End { get; set; }

        /// <summary>
        /// XML reads and writes the items as Label elements.
        /// </summary>
        [Category("Content"), XmlArrayItem(typeof(Label))]
        public List<ADisplayable> Items { get; set; }

        [XmlAttribute, Category("Design")]
        public float Speed { get; set; }

        [Category("Design"), XmlAttribute]
        public ScrollDirection Direction { get; set; }

        public override void LoadContent(ContentManager loader)
        {
            if (!ContentLoaded)
            {
                foreach (var item in Items)
                    item.LoadContent(loader);
                ContentLoaded = true;
            }
        }

        public override void Dispose()
        {
            if (ContentLoaded)
            {
                foreach (var item in Items)
                    item.Dispose();
                ContentLoaded = false;
            }
        }

        public override void Draw(SpriteBatch spriteBatch, Color tint)
        {
            foreach (var item in Items)
                item.Draw(spriteBatch, tint);
        }

        public void Update(GameTime gt)
        {
            // Speed 30 with 16 ms frames adds 0.48 per update; on the third update remainder
            // reaches 1.44, items move 1 pixel and 0.44 is kept. Only the Milliseconds component
            // of the elapsed time is used.
            remainder += Speed * gt.ElapsedGameTime.Milliseconds / 1000f;
            var inPixels = (int)remainder;

            if (inPixels == 0)
                return;

            remainder -= inPixels;

            if (Direction == ScrollDirection.DownUp || Direction == ScrollDirection.RightLeft)
                inPixels *= -1;

            foreach (var item in Items)
            {
                if (Direction == ScrollDirection.DownUp || Direction == ScrollDirection.UpDown)
                {
                    item.Bounds = item.Bounds.OffsetXY(0, inPixels);

                    // For DownUp, an item that has scrolled above End relative to the panel top
                    // wraps to the panel bottom; for UpDown, an item past End returns to the panel
                    // top.
                    if(Direction == ScrollDirection.DownUp && (item.Bounds.Y - Bounds.Y) < End)
                        item.Bounds = item.Bounds.ResetY(Bounds.Bottom);

                    if (Direction == ScrollDirection.UpDown && (item.Bounds.Y - Bounds.Y) > End)
                        item.Bounds = item.Bounds.ResetY(Bounds.Y);

                } else
                {
                    var r = item.Bounds.OffsetXY(inPixels);
                    var diff = item.Bounds.X - Bounds.X;

                    if (diff > End) continue;
                }
            }
        }

        public override void Resized(double ratioX, double ratioY)
        {
            base.Resized(ratioX, ratioY);

            if (Direction == ScrollDirection.UpDown || Direction == ScrollDirection.DownUp)
            {
                // Values are rounded up: End 100 with ratioY 1.25 gives 125, and End -41 with 1.5
                // gives -61.
                Start = (int)Math.Ceiling(ratioY * Start);
                End = (int)Math.Ceiling(ratioY * End);
            } else
            {
                Start = (int)Math.Ceiling(ratioX * Start);
                End = (int)Math.Ceiling(ratioX * End);
            }

            foreach (var item in Items)
                item.Resized(ratioX, ratioY);
        }

        public override void Move(Point delta)
        {
            base.Move(delta);

            // Items move by the same delta as the panel, which keeps their offsets from Bounds,
            // the values the End checks compare.
            Items.ForEach(ad => ad.Move(delta));
        }
    }
}
