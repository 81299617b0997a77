/*
 * Describes a model preset that is read from and written to XML. It holds a model name, a
 * parameter string, a preview image path, a preset type and a list of per-mesh texture items.
 * LoadContent pulls the preview and each texture item through a ContentManager only once. Dispose
 * releases them and clears the loaded flag, so loading can run again.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using BrariTro.TextureMenu;
using System;


namespace BrariTro.Episode1.Configuration
{


public enum ModelPresetType
{
    Character,
    Level,
    AnyModel,
    AnyTexture,
}



[Serializable]
[XmlInclude(typeof(TextureItem))]
public class ModelPreset : ILoadable
{

    /// <summary>
    /// Starts with an empty texture list so that LoadContent, Dispose and ToString have a list to
    /// iterate even when no items are added.
    /// </summary>
    public ModelPreset()
    {
        Textures = new List<TextureItem>();
    }

   [NonSerialized]
   private Texture2D preview;

    #region Properties


    [XmlAttribute]
    public string ModelName { get; set; }

    [XmlElement]
    public string Param { get; set; }


    [XmlAttribute]
    public string PreviewPath { get; set; }

    [XmlAttribute]
    public ModelPresetType PresetType { get; set; }


    [XmlIgnore]
    [Browsable(false)]
    public Texture2D Preview { get { return preview; } }
    


    [XmlArrayItem(ElementName = "TextureItem", Type = typeof(TextureItem))]
    public List<TextureItem> Textures { get; set; }
    

    #endregion
    

    public TextureItem this[string meshId]
    {
        // Single throws when no item, or more than one item, has this mesh id, so mesh ids must be
        // unique within Textures.
        get { return Textures.Single(p => p.MeshId == meshId); }
    }


    public TextureItem this[int index]
    {
        get { return Textures[index]; }
    }


    public void LoadContent(ContentManager loader)
    {
        // Skips a second load; only Dispose clears this flag again.
        if (ContentLoaded)
            return;

        // A null, empty or whitespace-only path means there is no preview, and Preview then stays
        // null.
        if (PreviewPath != null && PreviewPath.Trim() != string.Empty)
        {
            preview = loader.Load<Texture2D>(PreviewPath);
        }

        Textures.ForEach(itm => itm.LoadContent(loader));

        ContentLoaded = true;
    }



    [XmlIgnore]
    [Browsable(false)]
    public bool ContentLoaded { get; set; }

    
   
    public void Dispose()
    {

        if (ContentLoaded)
        {

            if (Preview != null)
                Preview.Dispose();

            Textures.ForEach(itm => itm.Dispose());

            ContentLoaded = false;
        }
    }


    public override string ToString()
    {
        return string.Format("ModelPreset={0}, Textures={1}", ModelName, Textures.Count);
    }

}



}
