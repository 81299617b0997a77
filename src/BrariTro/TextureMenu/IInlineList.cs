/*
 * An arrow image path and its bounds, plus a callback for when settings are applied.
 */
using Microsoft.Xna.Framework;


namespace BrariTro.TextureMenu
{


public interface IInlineList
{
         
    Rectangle ArrowBounds { get; set; }
    string ArrowPath { get; set; }


    void SettingsApplied();

    
}

}
