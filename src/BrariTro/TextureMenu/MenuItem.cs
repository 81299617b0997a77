/*
 * Defines menu items drawn from textures and the reflective actions a menu can run. MenuItemAction
 * calls a named public method with Param as its only argument, or with no arguments when Param is
 * null. MenuItem loads a normal texture and a highlight texture and draws whichever one matches
 * its selection state.
 */
using System;
using System.Drawing.Design;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using BrariTro.Episode1.Configuration;


namespace BrariTro.TextureMenu
{
    [Serializable]
    public class MenuItemAction
    {
        [XmlAttribute, System.ComponentModel.TypeConverter(typeof(Configuration.DropDownOptionsConverter))]
        public string Target { get; set; }

        [XmlAttribute, System.ComponentModel.TypeConverter(typeof(Configuration.DropDownOptionsConverter))]
        public string Method { get; set; }

        [XmlAttribute]
        public string Param { get; set; }

        public void Perform(object target)
        {
            var type = target.GetType();
            object[] args = Param != null ? new object[] { Param } : null;

            // GetMethod searches the runtime type of target for a public method with this name. If
            // none has the name, method is null and Invoke throws; if several overloads share it,
            // GetMethod itself throws. Target is not read here.
            var method = type.GetMethod(Method);
            method.Invoke(target, args);
       }

        public void PerformStatic(Type type)
        {
            object[] args = Param != null ? new object[] { Param } : null;

            // Uses the same argument rule, but calls a public static method on type, with no
            // instance.
            type.InvokeMember(Method,
                System.Reflection.BindingFlags.Static |
                System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.InvokeMethod, null, null, args);
        }

        public override string ToString()
        {
            // Target "Menu", Method "Open" and Param "x" give Menu.Open("x"); a null or empty
            // Param gives Menu.Open().
            return string.Format("{0}.{1}({2})", Target, Method, Param != null && Param.Length > 0 ? "\""+Param+"\"" : string.Empty);
        }
    }

    [Serializable, XmlInclude(typeof(MenuItemAction))]
    public class MenuItem : AMenuItem
    {
        [XmlIgnore, NonSerialized]
        Texture2D Texture;

        [XmlIgnore, NonSerialized]
        public Texture2D HightlightTexture;

        [XmlElement]
        public string TexturePath { get; set; }

        [XmlElement]
        public string HightlightTexturePath { get; set; }

        public override void LoadContent(ContentManager loader)
        {
            if (!ContentLoaded)
            {
                Texture = loader.Load<Texture2D>(this.TexturePath);
                // A missing, blank or repeated highlight path reuses the normal texture, so both
                // fields may hold the same object.
                if (HightlightTexturePath == null || HightlightTexturePath.Trim() == string.Empty || 
                    HightlightTexturePath == TexturePath)
                    HightlightTexture = Texture;
                else
                    HightlightTexture = loader.Load<Texture2D>(HightlightTexturePath);

                ContentLoaded = true;
            }
        }

        public override void Dispose()
        {
            try
            {
                // Exceptions are swallowed, so calling this before LoadContent, while both
                // textures are null, only clears the flag.
                this.ContentLoaded = false;
                this.Texture.Dispose();
                this.HightlightTexture.Dispose();
            }
            catch { }
        }

        public override void Draw(SpriteBatch spriteBatch, Color tint)
        {
            if (IsSelected)
            {
                spriteBatch.Draw(HightlightTexture, Bounds, tint);
            }
            else
            {
                spriteBatch.Draw(Texture, Bounds, tint);
            }            
        }
    }
}
