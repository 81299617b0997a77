// Stand-in for the Windows Forms types that the design-time editors use (System.Drawing.Design,
// System.Windows.Forms): Windows Forms does not load on .NET for Linux. A dialog's ShowDialog()
// reads the user's answer from standard input: a line gives OK, an empty line or no input Cancel.
using System;
using System.ComponentModel;

namespace System.Drawing.Design
{
	public enum UITypeEditorEditStyle { None, Modal, DropDown }

	public class UITypeEditor
	{
		public virtual UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.None;
		}

		public virtual object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			return value;
		}
	}
}

namespace System.Windows.Forms
{
	public enum DialogResult { None, OK, Cancel }

	public abstract class CommonDialog : IDisposable
	{
		public DialogResult ShowDialog()
		{
			var answer = Console.In.ReadLine();
			if (string.IsNullOrWhiteSpace(answer)) return DialogResult.Cancel;
			Accept(answer.Trim());
			return DialogResult.OK;
		}

		protected abstract void Accept(string answer);

		public void Dispose()
		{
		}
	}

	public class OpenFileDialog : CommonDialog
	{
		public string Title { get; set; }
		public string InitialDirectory { get; set; }
		public string Filter { get; set; }
		public string FileName { get; set; }

		protected override void Accept(string answer)
		{
			FileName = answer;
		}
	}

	public class ColorDialog : CommonDialog
	{
		public bool AllowFullOpen { get; set; }
		public bool AnyColor { get; set; }
		public Drawing.Color Color { get; set; }

		protected override void Accept(string answer)
		{
			Color = Drawing.ColorTranslator.FromHtml(answer);
		}
	}
}
