/*
 * Supplies drop-down choices for a MenuItemAction in a property grid. The Target property lists
 * fixed target names, and the Method property lists the public method names of the type chosen as
 * Target. The constructor builds the method lists for the fixed types by reflection. The Game list
 * waits until InjectData has stored a game object, and is then built on first use and kept.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using Microsoft.Xna.Framework.Media;

namespace BrariTro.TextureMenu.Configuration
{
    public class DropDownOptionsConverter : StringConverter
    {
        public DropDownOptionsConverter()
        {
            standardValues = new StandardValuesCollection(new String[] { "Game", "Manager", "MusicPlayer","MediaPlayer","this" });
            svDummy = new StandardValuesCollection(new object[] { });
            svMusic = GetPublicMethods(typeof(ExternalClasses.Sounds.MusicPlayer));
            svMedia = GetPublicMethods(typeof(MediaPlayer));
            svManager = GetPublicMethods(typeof(MenuManager));

        }

        private StandardValuesCollection GetPublicMethods(Type type)
        {
            // Type.GetMethods with no flags returns public static and instance methods, including
            // inherited ones. Distinct folds overloads into one name.
            var names = type.GetMethods().Where(itm => itm.IsPublic).Select(itm => itm.Name).Distinct().ToArray();
            return new StandardValuesCollection(names);
        }

        private StandardValuesCollection standardValues;
        private StandardValuesCollection svMedia;
        private StandardValuesCollection svMusic;
        private StandardValuesCollection svManager;
        private StandardValuesCollection svDummy;
        private StandardValuesCollection svGame;
        private static object Game;

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            var act = context.Instance as MenuItemAction;
            // For Method, the list is enforced only for the known targets, and for Game only once
            // a game object is present; "this" and any other target allow free text. Outside
            // Method, only Target is restricted to the list.
            if (act != null && context.PropertyDescriptor.Name == "Method")
            {
                switch (act.Target)
                {
                    case "MusicPlayer":
                    case "MediaPlayer":
                    case "Manager":
                        return true;
                    case "Game":
                        if (svGame == null && Game != null)
                            svGame = GetPublicMethods(Game.GetType());
                        return svGame != null;
                }
                return false;
            }
            return context.PropertyDescriptor.Name == "Target";
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var act = context.Instance as MenuItemAction;
            if (act != null)
            {
                if (context.PropertyDescriptor.Name == "Method")
                {

                    switch (act.Target)
                    {
                        case "MusicPlayer":
                            return svMusic;
                        case "MediaPlayer":
                            return svMedia;
                        case "Manager":
                            return svManager;
                        case "this":
                            return svDummy;
                        case "Game":
                            if (svGame == null && Game != null)
                                svGame = GetPublicMethods(Game.GetType());
                            // Before InjectData there is no game object, so an empty list is
                            // offered.
                            if (svGame == null) return svDummy;
                            return svGame;

                    }
                }
            }
            // Properties other than Method, and Method with an unrecognised Target, get the list
            // of target names.
            return standardValues;
        }

        public static void InjectData(object game)
        {
            Game = game;
        }
    }
}
