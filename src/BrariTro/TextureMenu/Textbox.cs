/*
 * Provides a single-line text field for menus. While it is selected, Update handles the keyboard:
 * it moves a cursor, deletes characters, and inserts characters that ConvertKeyToChar produces
 * from pressed keys. Draw shows the frame and, when selected, the whole text with a cursor bar;
 * otherwise it shows the longest prefix that fits the box. GetInputText takes text back from the
 * Guide keyboard dialog instead. LoadContent must run before Draw, and Text must be non-null by
 * then, because both read Text.Length.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using BrariTro.Episode1.Levels;
using BrariTro.Episode1.Configuration;
using BrariTro.TextureMenu.Configuration;
using BrariTro.Util;

namespace BrariTro.TextureMenu
{
    [Serializable] public class Textbox : AMenuItem, IUpdateableItem
    {
        /// <summary>
        /// Frame and cursor bar images, loaded from fixed content paths.
        /// </summary>
        [NonSerialized] Texture2D Cursor, Frame;

        [Category("Path"), EditorBrowsable(EditorBrowsableState.Always),
            Editor(typeof(ContentPathEditor), typeof(UITypeEditor)), XmlAttribute]
        public string FontPath { get; set; }

        [Category("Content"), XmlElement]
        public string Text { get; set; }

        [Category("Colors"), EditorBrowsable(EditorBrowsableState.Always), XmlElement,
            Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        public Color TextColor { get; set; }

        /// <summary>
        /// The limit is enforced when typing and when text comes from the keyboard dialog; text
        /// loaded from XML is not cut to it.
        /// </summary>
        [XmlAttribute]
        public int MaxLength { get; set; }
        /// <summary>
        /// Index of the insertion point within Text, kept between 0 and Text.Length.
        /// </summary>
        private int cursorPosition = 0;
        /// <summary>
        /// Last character inserted, used to throttle a key that is held down.
        /// </summary>
        private string lastChar = string.Empty;

        bool editMode = false;

        [NonSerialized] IAsyncResult keyboardResult;
        [NonSerialized] SpriteFont font;

        public override void LoadContent(ContentManager loader)
        {
            if (!ContentLoaded)
            {
                cursorPosition = Text.Length;

                Cursor = loader.Load<Texture2D>("menu\\textbox_cursor");
                Frame = loader.Load<Texture2D>("menu\\textbox_frame");
                font = MenuHelper.LoadFontOrDefault(loader, FontPath);
                ContentLoaded = true;
            }
        }

        public override void ItemSelected() {
            editMode = true;
            // Putting the cursor at the end means each new selection starts by appending.
            cursorPosition = Text.Length;
        }

        protected void GetInputText(IAsyncResult r)
        {
            // Completes the Guide keyboard dialog that was started with this callback; a null,
            // empty or blank result leaves Text unchanged.
            var text = Guide.EndShowKeyboardInput(r);

            if (text != null && text.Trim() != string.Empty)
            {
                // MaxLength 8 turns "PlayerOne1" into "PlayerOn" and puts the cursor after it.
                if (text.Length > MaxLength)
                    text = text.Substring(0, MaxLength);
                Text = text;
                cursorPosition = text.Length;
            }
        }

        public override void ItemLeft()
        {
            editMode = false;
        }

        public override void Dispose()
        {
            if (ContentLoaded)
            {
                this.Cursor.Dispose();
                this.Frame.Dispose();
                this.ContentLoaded = false;
            }
        }

        public override void Draw(SpriteBatch spriteBatch, Color tint)
        {
            // The border is 4 pixels wide, in the owner's selected-item colour.
            if (IsSelected)
                MenuHelper.DrawBorder(spriteBatch, Bounds, Owner.SelectedItemBackground, 4);

            // The text area is inset 3 pixels on every side, so Bounds must be at least 6 wide for
            // the trimming loop below to end.
            var textBound = new Rectangle(Bounds.X + 3, Bounds.Y + 3, Bounds.Width - 6, Bounds.Height - 6);

            spriteBatch.Draw(Frame, Bounds, tint);

            if (IsSelected)
            {
                // Text can shrink through GetInputText or the Text setter, so the cursor is
                // clamped before the substring below.
                if (cursorPosition > Text.Length)
                    cursorPosition = Text.Length;

                MenuHelper.DrawText(spriteBatch, font, Text, TextColor, textBound, TextAlignment.Left, Resizable);

                // The cursor's x position is the measured width of the text before the cursor,
                // scaled by MenuManager.ScaleY and rounded up.
                var cursorOffset = (int)Math.Ceiling(font.MeasureString(Text.Substring(0, cursorPosition)).X * MenuManager.ScaleY);
                // The cursor bar is Cursor.Width times MenuManager.ScaleX wide and as tall as the
                // text area.
                spriteBatch.Draw(Cursor, new Rectangle(textBound.X + cursorOffset, textBound.Y, (int)(Cursor.Width * MenuManager.ScaleX), textBound.Height), tint);
            }
            else
            {
                // Drops characters from the end until the rest fits. Because i is used and then
                // decremented, the first pass tries the whole text. An empty prefix measures zero
                // width, so the loop stops there at the latest.
                var i = Text.Length;
                string str;
                Vector2 size;
                do
                {
                    str = Text.Substring(0, i--);
                    size = font.MeasureString(str);
                } while (size.X > textBound.Width);

                MenuHelper.DrawText(spriteBatch, font, str, TextColor, textBound, TextAlignment.Left, Resizable);
            }
        }        

        public void EditAction() { editMode = !editMode; }

        public void Update(GameTime gt)
        {
            // Keys are read only while the textbox is selected.
            if (!IsSelected) return;
            
            // Each editing key below ends the update, so at most one action runs per call.
            if (MenuManager.Current.HitTest(Keys.Left, 11)) // strzalka w lewo
            {
                if (cursorPosition > 0) cursorPosition--;
                return;
            }

            if (MenuManager.Current.HitTest(Keys.Right, 11)) // strzalka w prawo
            {
                if (cursorPosition < Text.Length) cursorPosition++;
                return;
            }

            if (MenuManager.Current.HitTest(Keys.Back, 11)) // backspace
            {
                if (cursorPosition > 0)
                {
                    cursorPosition--;
                    // Backspace with the cursor at 3 in "abcd" leaves "abd" with the cursor at 2.
                    Text = Text.Remove(cursorPosition, 1);
                }
                return;
            }

            if (MenuManager.Current.HitTest(Keys.Delete, 11)) // delete
            {
                if (cursorPosition < Text.Length)
                {
                    // Delete removes the character after the cursor and leaves the cursor where it
                    // is.
                    Text = Text.Remove(cursorPosition, 1);
                }
                return;
            }

            // This check comes after the deletion keys, so a full box can still be shortened; only
            // insertion is blocked.
            if (Text.Length >= MaxLength)
                return;

            // Reads every key currently held down, not just new presses, which is why repeats are
            // throttled below.
            var keys = MenuManager.Current.ActualKeyboardState.GetPressedKeys();
            var key = Keys.None;
            bool shift = false;

            // Shift keys set the flag and CapsLock is ignored; among the other pressed keys, the
            // last one listed wins.
            foreach (var k in keys)
            {
                switch (k)
                {   
                    case Keys.CapsLock: break;
                    case Keys.LeftShift: break;
                    case Keys.RightShift: break;
                    default: key = k; break;
                }

                if (k == Keys.LeftShift || k == Keys.RightShift)
                    shift = true;
            }

            var chr = ConvertKeyToChar(key, shift);
            if (chr.Length > 0)
            {
                // A new character is inserted at once. The same character again is accepted only
                // after MenuManager.Current.cycles passes 11, and each insert resets that counter,
                // which slows the repeat of a held key.
                if (chr != lastChar || MenuManager.Current.cycles > 11)
                {
                    // Inserts at the cursor and then advances it, so typing "b" at 1 in "ac" gives
                    // "abc" with the cursor at 2.
                    Text = Text.Insert(cursorPosition, chr);
                    cursorPosition++;
                    MenuManager.Current.cycles = 0;
                    lastChar = chr;
                }
            }
        }

        /// <summary>
        /// Maps a key to the text it types on a US layout, with shift choosing the upper symbol.
        /// Number pad keys ignore shift. Unmapped keys return an empty string, which Update treats
        /// as no input.
        /// </summary>
        public static string ConvertKeyToChar(Keys key, bool shift)
        {
            switch (key)
            {
                case Keys.Space: return (" ");
                case Keys.D0: if (!shift) return ("0"); else return (")");
                case Keys.D1: if (!shift) return ("1"); else return ("!");
                case Keys.D2: if (!shift) return ("2"); else return ("@");
                case Keys.D3: if (!shift) return ("3"); else return ("#");
                case Keys.D4: if (!shift) return ("4"); else return ("$");
                case Keys.D5: if (!shift) return ("5"); else return ("%");
                case Keys.D6: if (!shift) return ("6"); else return ("^");
                case Keys.D7: if (!shift) return ("7"); else return ("&");
                case Keys.D8: if (!shift) return ("8"); else return ("*");
                case Keys.D9: if (!shift) return ("9"); else return ("(");
                case Keys.NumPad0: return ("0");
                case Keys.NumPad1: return ("1");
                case Keys.NumPad2: return ("2");
                case Keys.NumPad3: return ("3");
                case Keys.NumPad4: return ("4");
                case Keys.NumPad5: return ("5");
                case Keys.NumPad6: return ("6");
                case Keys.NumPad7: return ("7");
                case Keys.NumPad8: return ("8");
                case Keys.NumPad9: return ("9");
                case Keys.Add: return ("+");
                case Keys.Subtract: return ("-");
                case Keys.Multiply: return ("*");
                case Keys.Divide: return ("/");
                case Keys.Decimal: return (".");
                case Keys.A: if (!shift) return ("a"); else return ("A");
                case Keys.B: if (!shift) return ("b"); else return ("B");
                case Keys.C: if (!shift) return ("c"); else return ("C");
                case Keys.D: if (!shift) return ("d"); else return ("D");
                case Keys.E: if (!shift) return ("e"); else return ("E");
                case Keys.F: if (!shift) return ("f"); else return ("F");
                case Keys.G: if (!shift) return ("g"); else return ("G");
                case Keys.H: if (!shift) return ("h"); else return ("H");
                case Keys.I: if (!shift) return ("i"); else return ("I");
                case Keys.J: if (!shift) return ("j"); else return ("J");
                case Keys.K: if (!shift) return ("k"); else return ("K");
                case Keys.L: if (!shift) return ("l"); else return ("L");
                case Keys.M: if (!shift) return ("m"); else return ("M");
                case Keys.N: if (!shift) return ("n"); else return ("N");
                case Keys.O: if (!shift) return ("o"); else return ("O");
                case Keys.P: if (!shift) return ("p"); else return ("P");
                case Keys.Q: if (!shift) return ("q"); else return ("Q");
                case Keys.R: if (!shift) return ("r"); else return ("R");
                case Keys.S: if (!shift) return ("s"); else return ("S");
                case Keys.T: if (!shift) return ("t"); else return ("T");
                case Keys.U: if (!shift) return ("u"); else return ("U");
                case Keys.V: if (!shift) return ("v"); else return ("V");
                case Keys.W: if (!shift) return ("w"); else return ("W");
                case Keys.X: if (!shift) return ("x"); else return ("X");
                case Keys.Y: if (!shift) return ("y"); else return ("Y");
                case Keys.Z: if (!shift) return ("z"); else return ("Z");
                case Keys.OemOpenBrackets: if (!shift) return ("["); else return ("{");
                case Keys.OemCloseBrackets: if (!shift) return ("]"); else return ("}");
                case Keys.OemComma: if (!shift) return (","); else return ("<");
                case Keys.OemPeriod: if (!shift) return ("."); else return (">");
                case Keys.OemMinus: if (!shift) return ("-"); else return ("_");
                case Keys.OemPlus: if (!shift) return ("="); else return ("+");
                case Keys.OemQuestion: if (!shift) return ("/"); else return ("?");
                case Keys.OemSemicolon: if (!shift) return (";"); else return (":");
                case Keys.OemQuotes: if (!shift) return ("'"); else return ("\"");
                case Keys.OemPipe: if (!shift) return ("\\"); else return ("|");
                case Keys.OemTilde: if (!shift) return ("`"); else return ("~");
                default: return (string.Empty);
            }
        }
    }
}
