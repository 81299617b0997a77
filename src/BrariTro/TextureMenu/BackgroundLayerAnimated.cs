/*
 * A background layer that, while the menu is not moving, shifts its bounds on each update by the
 * next offset in a looping Motion list. While the menu is moving it uses the base layer's update
 * instead.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using BrariTro.Util;

using Microsoft.Xna.Framework;


namespace BrariTro.TextureMenu
{


public class BackgroundLayerAnimated : BackgroundLayer
{

    #region Properties

    [XmlArray]
    [XmlArrayItem(ElementName = "Delta")]
    public List<Point> Motion { get; set; }

    #endregion

    [XmlIgnore]
    private int frame;

    
    public BackgroundLayerAnimated()
    {    
    }



    private Point GetDelta()
    {

        // Wraps back to the first offset: with three offsets, frames run 0, 1, 2, then 0 again. An
        // empty list still throws on the indexer below.
        if (frame == Motion.Count)
        {
            frame = 0;
        }

        return Motion[frame++];
    }


    public override void Update(GameTime gt)
    {
        if (MenuManager.Current.IsMoving)
        {
            base.Update(gt);
            return;
        }

        var delta = GetDelta();
        Bounds = Bounds.OffsetXY(delta.X, delta.Y);
    }


}


}
