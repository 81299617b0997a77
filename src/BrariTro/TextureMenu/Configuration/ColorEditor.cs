/*
 * A property-grid editor lets a designer pick an XNA Color through the Windows Forms colour
 * dialog, converting the value to and from the Forms colour type.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using BrariTro.Util;
using Microsoft.Xna.Framework;

namespace BrariTro.TextureMenu.Configuration
{
    public class ColorEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Any property not of the XNA Color type is returned unchanged, and so is the original
            // value when the dialog is cancelled.
            if (context.PropertyDescriptor.PropertyType == typeof(Color))
            {
                using (ColorDialog dialog = new ColorDialog())
                {
                    dialog.AllowFullOpen = true;
                    dialog.AnyColor = true;
                    dialog.Color = ((Color)value).ToFormsColor();
                    if (dialog.ShowDialog() == DialogResult.OK)
                        return dialog.Color.ToXnaColor();
                }
            }
            return value;
        }
    }
}
