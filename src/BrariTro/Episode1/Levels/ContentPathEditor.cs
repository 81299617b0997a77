/*
 * Shows a modal open-file dialog so a property grid can pick a content file for a string property,
 * then turns the chosen full path into a content-relative name without extension, the form a
 * ContentManager loads by.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.IO;

namespace BrariTro.Episode1.Levels
{
	public class ContentPathEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
		
		/// <summary>
		/// Only string properties get the dialog; other property types and a cancelled dialog hand
		/// back the incoming value unchanged.
		/// </summary>
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) 
		{
			if (context.PropertyDescriptor.PropertyType == typeof(string))
			{
				using (OpenFileDialog dialog = new OpenFileDialog())
				{
					dialog.Title = "Select content file";
					dialog.InitialDirectory = Path.GetFullPath("Content");
					dialog.Filter = "XNA Content (*.xnb)|*.xnb|All Files|*.*";
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						return StripContentFolderPath(dialog.FileName);					
					}
				}
			}
			return value;
		}
		
		public static string StripContentFolderPath(string filename)
		{
			//find the content-word
			int pos = filename.LastIndexOf("Content");
			// The cut skips the seven letters of the word plus one separator, so
			// C:\Game\Content\Fonts\Menu.xnb leaves Fonts\Menu.xnb, and the extension step below
			// then makes it Fonts\Menu.
			if (pos >= 0) 
			{
				//cut that bit out
				filename = filename.Substring(pos + 8);
			}
			//cut slashes at the beginning
			filename = filename.TrimStart('\\');
			
			//cut the extension
			pos = filename.LastIndexOf(".xnb");
			if (pos >= 0)
			{
				filename = filename.Substring(0, pos);
			}
			return filename;
		}
	}
}
