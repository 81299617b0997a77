/*
 * Items that advance their state from a GameTime on each update.
 */
using Microsoft.Xna.Framework;

namespace BrariTro.TextureMenu
{


   public interface IUpdateableItem
   {
      void Update(GameTime gt);
   }

}
