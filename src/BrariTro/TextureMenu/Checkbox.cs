/*
 * A serializable menu checkbox draws a square box image to the left of its text and flips its
 * checked state from the keyboard, a gamepad or its menu action. LoadContent must run before Draw,
 * because it loads the two box textures and the font. When no action target is configured,
 * LoadContent also points the item's action at CheckAction. Every change of state goes through the
 * IsChecked setter, which raises CheckedChanged. Update polls the current MenuManager for Space,
 * BigButton or the gamepad A button and toggles the box.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using BrariTro.Episode1.Configuration;
using BrariTro.Episode1.Levels;
using BrariTro.Util;
using ExternalClasses.Controls;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System.ComponentModel;
using BrariTro.TextureMenu.Configuration;
using System.Drawing.Design;

namespace BrariTro.TextureMenu
{
    [Serializable]
    public class Checkbox : AMenuItem, IUpdateableItem
    {
        [XmlIgnore]
        private bool ischecked;

        [NonSerialized]
        [XmlIgnore]
        private Texture2D TextureChecked;
        [NonSerialized]
        [XmlIgnore]
        private Texture2D TextureUnchecked;
        [NonSerialized]
        private SpriteFont font;

        [Category("Content")]
        [XmlAttribute]
        public bool IsChecked 
        {
            get
            {
                return ischecked;
            }
            set
            {
                // The event fires only on a real change, so assigning the current value again
                // raises nothing.
                if (value != ischecked)
                {
                    ischecked = value;
                    if (CheckedChanged != null)
                        CheckedChanged(this);
                }
            }
        }

        [XmlElement]
        [Category("Content")]
        public string Text { get; set; }

        [XmlElement]
        [Category("Colors"), Editor(typeof(ColorEditor), typeof(UITypeEditor)), EditorBrowsable(EditorBrowsableState.Always)]
        public Color TextColor { get; set; }

        [XmlElement]
        [Category("Path"), Editor(typeof(ContentPathEditor), typeof(UITypeEditor)), EditorBrowsable(EditorBrowsableState.Always)]
        public string FontPath { get; set; }


        public event Action<Checkbox> CheckedChanged;

        public override void Draw(SpriteBatch spriteBatch, Color tint)
        {
            base.Draw(spriteBatch, tint);

            // The box is a square whose side is the item's height, placed at the left edge; for a
            // Bounds height of 40 it is 40 by 40.
            Rectangle target = new Rectangle(Bounds.X, Bounds.Y, Bounds.Height, Bounds.Height);

            if (IsChecked)
                spriteBatch.Draw(TextureChecked, target, tint);
            else
                spriteBatch.Draw(TextureUnchecked, target, tint);

            Vector2 textPosition = font.CenterString(Text, Bounds, MenuManager.ScaleX, MenuManager.ScaleY);
            // Only the vertical centring from CenterString is kept. The text starts one fifth of
            // the box width past the box, so a 40-pixel box at X 100 puts the text at X 148.
            textPosition.X = Bounds.X + target.Width + target.Width / 5;

            spriteBatch.DrawString(font, Text, textPosition, TextColor, 0f, Vector2.Zero, (float)MenuManager.ScaleY, SpriteEffects.None, 0f);
        }

        public override void LoadContent(ContentManager loader)
        {
            if (!ContentLoaded)
            {
                // The flag is set first, and it turns later calls into no-ops until Dispose clears
                // it.
                ContentLoaded = true;

                font = MenuHelper.LoadFontOrDefault(loader, FontPath);

                TextureUnchecked = loader.Load<Texture2D>("menu\\checkbox_unchecked");
                TextureChecked = loader.Load<Texture2D>("menu\\checkbox_checked");

                // A missing action, or one with a blank target, is replaced so that activating the
                // item calls CheckAction on this checkbox.
                if (Action == null || Action.Target == null || Action.Target.Trim() == String.Empty)
                    Action = new MenuItemAction() { Target = "this", Method = "CheckAction" };
            }
        }

        public override void Dispose()
        {
            if (ContentLoaded)
            {
                // Only the two box textures are released here; the font is left alone.
                TextureChecked.Dispose();
                TextureUnchecked.Dispose();

                ContentLoaded = false;
            }
        }

        public void CheckAction()
        {
            IsChecked = !IsChecked;
        }

        public void Update(GameTime gt)
        {
            if (MenuManager.Current.HitTest(Keys.Space, 61) || MenuManager.Current.HitTest(Buttons.BigButton, 61) || MenuManager.Current.HitTest(PCGamePadButtons.A, 61))
            {
                // The new state is captured before Owner.ActionPerformed and assigned after it.
                // Whatever that call does to IsChecked, the box ends one toggle away from where it
                // started.
                bool toggledState = !IsChecked;
                Owner.ActionPerformed();
                IsChecked = toggledState;
            }
        }
    }
}
