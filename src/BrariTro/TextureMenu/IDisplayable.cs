/*
 * A contract for menu elements that load content, draw with a tint, rescale by axis ratios and
 * shift by an offset.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace BrariTro.TextureMenu
{


public interface IDisplayable : ILoadable, IDisposable
{

    string Name { get; set; }


    void Draw(SpriteBatch spriteBatch, Color tint);

    void Resized(double ratioX, double ratioY);

    void Move(Point delta);
}


}
