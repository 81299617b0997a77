/*
 * Content that loads through a ContentManager and records whether it has been loaded.
 */
using System;
using Microsoft.Xna.Framework.Content;


namespace BrariTro.TextureMenu 
{

public interface ILoadable : IDisposable
{

    void LoadContent(ContentManager loader);
    bool ContentLoaded { get; set; }
}

}
