/*
 * A serializable choice of horizontal placement for text.
 */
using System;

namespace BrariTro.TextureMenu
{

   
        [Serializable]
        public enum TextAlignment
        {
            Left,
            Center,
            Right
        }



}
