/*
 * Holds one texture reference read from XML as the Path and MeshId attributes, loads it once
 * through a ContentManager and releases it on Dispose; the ContentLoaded flag ties the two
 * together, so repeated loads are skipped and Dispose only acts after a successful load.
 */
namespace BrariTro.Episode1.Configuration
{
	using System;
	using System.ComponentModel;
	using System.Xml.Serialization;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Graphics;
	using BrariTro.Episode1.Levels;
	using BrariTro.TextureMenu;


	public class TextureItem : ILoadable , IDisposable
	{
		[Browsable(false)]
		[XmlIgnore]
		public Texture2D Texture
		{
			get;
			private set;
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public bool ContentLoaded
		{
			get;
			set;
		}
		
        [Editor(typeof(ContentPathEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[XmlAttribute]
		[Category(@"Path")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public string Path
		{
			get;
			set;
		}
		
		[XmlAttribute]
		public string MeshId
		{
			get;
			set;
		}
		/// <summary>
		/// A failing load is written to standard error and swallowed, leaving Texture unchanged and
		/// ContentLoaded false, so a later call retries the same Path.
		/// </summary>
		public void LoadContent(ContentManager loader)
		{
                        if (ContentLoaded == false)
                        {
                                try
                                {
                                        Texture = loader.Load<Texture2D>(Path);
                                        ContentLoaded = true;
                                }
                                catch (Exception e)
                                {
                                        Console.Error.WriteLine(String.Format("LOAD FAILURE: {0}\n{1}", Path, e));
                                }
                        }
		}
		
		public void Dispose()
		{
                        // Clearing the flag after disposal lets a later LoadContent call load the
                        // texture again instead of skipping it.
                        if (ContentLoaded)
                        {
                                Texture.Dispose();
                                ContentLoaded = false;
                        }
		}
		
	    public override string ToString() {
                        return string.Format("meshId={0}, path={1}", MeshId, Path);
		}
	}
}
