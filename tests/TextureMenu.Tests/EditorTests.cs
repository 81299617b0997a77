/*
 * Tests the design-time editors and the drop-down converter without a property grid. Context
 * supplies the edited object and its PropertyDescriptor, which is all the editors use here. Edit
 * puts the user's answer on Console.In, where the dialogs' ShowDialog reads it: a non-empty line
 * means OK with that text, and an empty input means Cancel, so the editor returns the value it was
 * given.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using BrariTro.Episode1.Levels;
using BrariTro.TextureMenu;
using BrariTro.TextureMenu.Configuration;
using Microsoft.Xna.Framework;
using Xunit;

namespace TextureMenu.Tests
{
	[Collection("Game")]
	public class EditorTests
	{
		private readonly GameFixture fixture;

		public EditorTests(GameFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// What a property grid hands an editor: the edited object and its property.
		/// </summary>
		private class Context : ITypeDescriptorContext
		{
			public Context(object instance, string property)
			{
				Instance = instance;
				// The PropertyDescriptor is looked up by name, so a misspelt property gives null
				// rather than an error at this point.
				PropertyDescriptor = TypeDescriptor.GetProperties(instance)[property];
			}

			public object Instance { get; }
			public PropertyDescriptor PropertyDescriptor { get; }
			public IContainer Container { get { return null; } }
			public object GetService(Type serviceType) { return null; }
			public void OnComponentChanged() { }
			public bool OnComponentChanging() { return true; }
		}

		private static object Edit(System.Drawing.Design.UITypeEditor editor, object instance, string property, object value, string answer)
		{
			// Console.In is replaced for the whole process, which is why these tests must not run
			// in parallel with others that read standard input.
			Console.SetIn(new StringReader(answer));
			return editor.EditValue(new Context(instance, property), null, value);
		}

		[Fact]
		public void ContentPathEditorGivesTheChosenFileContentRelative()
		{
			// Everything up to and including the Content folder is removed, along with the .xnb
			// extension: "/home/me/Game/bin/Content/menu/x.xnb" becomes "menu/x".
			Assert.Equal("menu/x", ContentPathEditor.StripContentFolderPath("/home/me/Game/bin/Content/menu/x.xnb"));
			var item = new ImageItem { TexturePath = "old" };
			Assert.Equal("images/logo", Edit(new ContentPathEditor(), item, "TexturePath", "old", "/game/Content/images/logo.xnb\n"));
			// An empty answer cancels the dialog, so the old path comes back unchanged.
			Assert.Equal("old", Edit(new ContentPathEditor(), item, "TexturePath", "old", ""));
		}

		[Fact]
		public void ColorEditorGivesTheChosenColour()
		{
			var label = new Label();
			// ColorTranslator.FromHtml reads "#FF8000" as red 255, green 128, blue 0, and the
			// editor returns that as an XNA Color. An answer of just "\n" cancels the dialog and
			// keeps White.
			Assert.Equal(new Color(255, 128, 0), Edit(new ColorEditor(), label, "TextColor", Color.White, "#FF8000\n"));
			Assert.Equal(Color.White, Edit(new ColorEditor(), label, "TextColor", Color.White, "\n"));
			var list = new InlineStringList();
			// The editor comes from the property's own metadata, so this checks that
			// SelectionColor declares a colour editor.
			var editor = (System.Drawing.Design.UITypeEditor)TypeDescriptor.GetProperties(list)["SelectionColor"].GetEditor(typeof(System.Drawing.Design.UITypeEditor));
			Assert.Equal(new Color(255, 128, 0), Edit(editor, list, "SelectionColor", Color.White, "#FF8000\n"));
		}

		[Fact]
		public void DropDownOptionsListTargetsAndTheirMethods()
		{
			var converter = new DropDownOptionsConverter();
			var action = new MenuItemAction { Target = "Manager" };
			// The list of targets is fixed and in this order. The methods offered depend on the
			// Target of the edited action.
			Assert.Equal(new[] { "Game", "Manager", "MusicPlayer", "MediaPlayer", "this" }, converter.GetStandardValues(new Context(action, "Target")).Cast<string>());
			Assert.Contains("NextMenu", converter.GetStandardValues(new Context(action, "Method")).Cast<string>());

			// After InjectData is given the game, the public methods of the Game target, such as
			// ChangeResolution, appear among the choices.
			DropDownOptionsConverter.InjectData(fixture.Game);
			action.Target = "Game";
			Assert.Contains("ChangeResolution", new DropDownOptionsConverter().GetStandardValues(new Context(action, "Method")).Cast<string>());
		}
	}
}
