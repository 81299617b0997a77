/*
 * A scrolling menu list of strings shows a window of visibleCount rows, starting at firstVisible,
 * inside contentBounds. contentBounds is Bounds inset by offset. ResetBounds recomputes that area
 * and the row count; it runs on load, move and resize, so ItemHeight must be set and nonzero
 * before then. Clicks or taps on a row and the inherited navigation both move the selection
 * through TraverseItems. TraverseItems keeps the selected row in the window and reports each move
 * through SoundAndAction. Draw paints the background, a highlight for the selected row and one
 * line of text per visible row.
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
using BrariTro.TextureMenu.Configuration;

namespace BrariTro.TextureMenu
{
    [Serializable]
    public class ListView : AMenuItemList<string>
    {
        [NonSerialized]
        private Texture2D backgroundTexture;
        [NonSerialized]
        private Texture2D selection;

        protected Rectangle contentBounds;

        private int firstVisible;
        private int visibleCount;

        [NonSerialized]
        private SpriteFont font;
        [XmlElement]
        public int ItemHeight { get; set; }
        [XmlElement]
        [Category("Colors"), Editor(typeof(ColorEditor), typeof(UITypeEditor)), EditorBrowsable(EditorBrowsableState.Always)]
        public Color BackgroundColor { get; set; }
        [XmlAttribute]
        [Category("Path"), Editor(typeof(ContentPathEditor), typeof(UITypeEditor)), EditorBrowsable(EditorBrowsableState.Always)]
        public string FontPath { get; set; }

        public override void Resized(double ratioX, double ratioY)
        {
            base.Resized(ratioX, ratioY);
            // ItemHeight is rescaled by the vertical ratio and truncated. ResetBounds follows
            // base.Resized so that it uses the new Bounds.
            this.ItemHeight = (int)(ItemHeight * ratioY);
            ResetBounds();
        }

        private void ResetBounds()
        {
            this.contentBounds = new Rectangle(Bounds.X + offset.X, Bounds.Y + offset.Y, Bounds.Width - 2 * offset.X, Bounds.Height - 2 * offset.Y);
            // Integer division drops a partial row: a content height of 100 with ItemHeight 30
            // gives 3 visible rows.
            visibleCount = contentBounds.Height / ItemHeight;
        }

        public override void Move(Point delta)
        {
            base.Move(delta);
            ResetBounds();
        }

        public override void Update(GameTime gt)
        {
            for (int i = firstVisible; i < firstVisible + visibleCount && i < Options.Count; i++)
            {

                Rectangle bounds = new Rectangle(contentBounds.X, contentBounds.Y + (i - firstVisible) * ItemHeight, contentBounds.Width, ItemHeight);

                // A click or tap on a visible row selects it by moving the selection by the
                // distance between the two indices. With SelectedIndex 2 and row 5 hit, the move
                // is +3. Returning skips base.Update for this frame.
                bool focus = MenuManager.Current.MouseUpTest(bounds) || MenuManager.Current.TapTest(bounds);

                if (focus)
                {
                    TraverseItems(i - SelectedIndex);
                    return;
                }
            }
            base.Update(gt);
        }

        public override void Draw(SpriteBatch spriteBatch, Color tint)
        {
            if (IsSelected)
                MenuHelper.DrawBorder(spriteBatch, Bounds, Owner.SelectedItemBackground, 5);

            spriteBatch.Draw(backgroundTexture, Bounds, tint);

            Vector2 position = new Vector2(contentBounds.X, contentBounds.Y);
            
            for (int i = firstVisible; i < firstVisible + visibleCount && i < Options.Count; i++)
            {
                if (i == SelectedIndex)
                    spriteBatch.Draw(selection, new Rectangle((int)position.X, (int)position.Y, contentBounds.Width, ItemHeight), tint);

                // Each row's text is drawn at the row's top-left corner, scaled by
                // MenuManager.ScaleY.
                spriteBatch.DrawString(font, Options[i], position, TextColor, 0f, Vector2.Zero, (float)MenuManager.ScaleY, SpriteEffects.None, 0f);
                position.Y += ItemHeight;
            }
        }

        public override void LoadContent(ContentManager loader)
        {
            if (!ContentLoaded)
            {
                ResetBounds();
                ContentLoaded = true;
                // The fill textures are created only when absent. Dispose sets them to null, so a
                // later load creates them again with the current colours.
                if (backgroundTexture == null)
                {
                    this.backgroundTexture = MenuHelper.CreateFillTexture(BackgroundColor);
                    this.selection = MenuHelper.CreateFillTexture(SelectionColor);
                }

                font = MenuHelper.LoadFontOrDefault(loader, FontPath);
            }
        }

        public override void Dispose()
        {
            if (ContentLoaded)
            {
                if (selection != null)
                {
                    selection.Dispose();
                    backgroundTexture.Dispose();
                    selection = null;
                    backgroundTexture = null;
                }
                ContentLoaded = false;
            }
        }

        public override void TraverseItems(int selectionMove)
        {
            if (this.Options == null || Options.Count == 0)
                return;
            // A move of zero changes nothing and plays no sound.
            if (selectionMove > 0)
            {
                if (selectionMove + SelectedIndex < this.Options.Count)
                {
                    SelectedIndex += selectionMove;
                    // Moving past the last visible row scrolls the window by the same step.
                    if (SelectedIndex > firstVisible + visibleCount - 1)
                        firstVisible += selectionMove;
                }
                else
                {
                    SelectedIndex = Options.Count - 1;
                    // An overshoot clamps to the last item and shows the last full window. With 10
                    // options, 3 visible rows and a move of +5 from index 8, SelectedIndex becomes
                    // 9 and firstVisible becomes 7.
                    firstVisible = Options.Count - visibleCount >= 0 ? Options.Count - visibleCount : 0;
                }
                SoundAndAction();

            }
            if (selectionMove < 0)
            {
                if (selectionMove + SelectedIndex >= 0)
                {
                    SelectedIndex += selectionMove;
                    if (SelectedIndex < firstVisible)
                        firstVisible += selectionMove;
                }
                else
                {
                    // An overshoot upward clamps to the first item and scrolls back to the top.
                    SelectedIndex = 0;
                    firstVisible = 0;
                }

                SoundAndAction();
            }
        }

        private void SoundAndAction()
        {
            if (SelectionSound != null)
                SelectionSound.Play();

            // Unless IgnoreParam is set, every move updates the action's parameter to the newly
            // selected string.
            if (this.Action != null && !IgnoreParam && Options.Count > 0)
                Action.Param = Options[SelectedIndex];
        }
    }
}
