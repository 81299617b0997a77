/*
 * Wraps one sound effect loaded from a content path and plays it with its stored volume, pitch and
 * pan. Play does nothing until LoadContent has run.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

using BrariTro.Episode1.Levels;


namespace BrariTro.TextureMenu
{
    [Serializable]
    public class SoundItem : IDisposable
    {
        [NonSerialized, Browsable(false), XmlIgnore]        
        SoundEffect Effect;

        [Category("Path"), EditorBrowsable(EditorBrowsableState.Always),
            Editor(typeof(ContentPathEditor), typeof(UITypeEditor)), XmlAttribute]
        public string Path { get; set; }

        [XmlAttribute]
        public float Volume { get; set; }

        [XmlAttribute]
        public float Pitch { get; set; }

        [XmlAttribute]
        public float Pan { get; set; }

        [XmlIgnore, Browsable(false)]
        public bool ContentLoaded { get; set; }

        public SoundItem()
        {
            // XML deserialization runs this constructor first, so a Volume attribute overrides the
            // default and a missing one keeps 1.
            Volume = 1;
        }

        public void LoadContent(ContentManager loader)
        {
            // There is no guard here: each call loads the effect again and marks the content as
            // loaded.
            Effect = loader.Load<SoundEffect>(Path);
            ContentLoaded = true;
        }

        public void Play()
        {
            if(ContentLoaded)
                Effect.Play(Volume, Pitch, Pan);
        }

        public void Dispose()
        {
            // Exceptions are swallowed, for instance when Effect was never loaded.
            try { Effect.Dispose(); }
            catch { }
        }
    }
}
