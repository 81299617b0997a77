/*
 * Tests the XML form of menus. The first test writes a menu holding one item of each control type
 * into a MemoryStream, reads it back, and compares item types, names and a sample of properties.
 * The second test saves a whole loaded manager with SaveEverithing, loads it again from the saved
 * MenuManager.xml, and compares each menu's and pop-up's items through their ToString text.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrariTro.Episode1.Configuration;
using BrariTro.TextureMenu;
using Microsoft.Xna.Framework;
using Xunit;

namespace TextureMenu.Tests
{
	[Collection("Game")]
	public class SerializationTests
	{
		private readonly GameFixture fixture;

		public SerializationTests(GameFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void MenuWithEveryControlRoundTripsThroughXml()
		{
			var menu = new Menu
			{
				Name = "All",
				SelectedItemBackground = Color.Gold,
				MenuItems = new List<AMenuItem>
				{
					new Button { Name = "button", Text = "Go", TextColor = Color.Red, Bounds = new Rectangle(1, 2, 3, 4), Action = new MenuItemAction { Target = "Manager", Method = "NextMenu", Param = "Main" } },
					new Checkbox { Name = "check", IsChecked = true },
					new Textbox { Name = "text", Text = "abc", MaxLength = 5 },
					new ListView { Name = "list", Options = new List<string> { "a", "b" }, ItemHeight = 20 },
					new InlineStringList { Name = "strings", Options = new List<string> { "x" }, SelectedIndex = 0 },
					new InlineTextureList { Name = "textures", Options = new List<ModelPreset> { new ModelPreset { ModelName = "Hero", PreviewPath = "models/red" } } },
					new MenuItem { Name = "item", TexturePath = "items/star", Action = new MenuItemAction { Target = "Game", Method = "ShowMessage", Param = "hi" } },
				},
				InactiveItems = new List<ADisplayable>
				{
					new Label { Name = "label", Text = "L", Background = Color.Blue },
					new ImageItem { Name = "image", FitToSize = true, Alpha = 100 },
					new ColorRectangle { Name = "rect", Background = Color.Green },
					new ScrollPanel { Name = "scroll", Speed = 30, Items = new List<ADisplayable> { new Label { Name = "inner", Text = "I" } } },
				},
			};
			var stream = new MemoryStream();
			menu.SerializeXML(stream);
			// The stream must be rewound after writing, or deserialization would start at its end
			// and find no data.
			stream.Position = 0;
			var copy = Menu.DeserializeXML(stream);

			// The item lists must keep their concrete types in order, so each element is written
			// with what is needed to rebuild its derived class.
			Assert.Equal(menu.MenuItems.Select(i => i.GetType()), copy.MenuItems.Select(i => i.GetType()));
			Assert.Equal(menu.InactiveItems.Select(i => i.GetType()), copy.InactiveItems.Select(i => i.GetType()));
			Assert.Equal(menu.MenuItems.Select(i => i.Name), copy.MenuItems.Select(i => i.Name));
			var button = (Button)copy.MenuItems[0];
			Assert.Equal(new Rectangle(1, 2, 3, 4), button.Bounds);
			Assert.Equal(Color.Red, button.TextColor);
			Assert.Equal("Main", button.Action.Param);
			Assert.Equal(Color.Gold, copy.SelectedItemBackground);
			Assert.Equal("ShowMessage", copy.MenuItems[6].Action.Method);
			Assert.True(((Checkbox)copy.MenuItems[1]).IsChecked);
			Assert.Equal("Hero", ((InlineTextureList)copy.MenuItems[5]).Options[0].ModelName);
			// Items nested inside a ScrollPanel and the colours of inactive items must also
			// survive the round trip.
			Assert.Equal("inner", ((ScrollPanel)copy.InactiveItems[3]).Items[0].Name);
			Assert.Equal(Color.Blue, ((Label)copy.InactiveItems[0]).Background);
		}

		[Fact]
		public void SavedManagerLoadsAgainWithTheSameMenus()
		{
			var saved = fixture.Load();
			Directory.CreateDirectory("Saved");
			// SaveEverithing writes MenuManager.xml into the given folder, and the reloaded
			// manager's MenuPaths point to one XML file per menu in that same folder.
			saved.SaveEverithing("Saved");
			// The expected items are keyed by menu name and include the pop-ups as well, so every
			// item list is compared as its ToString text.
			var expected = saved.Menus.Values.Concat(saved.PopUps.Values).ToDictionary(m => m.Name, m => m.MenuItems.Concat(m.InactiveItems).Select(i => i.ToString()).ToList());

			MenuManager loaded;
			// This Load overload reads the manager from an open stream, reusing the saved
			// manager's sprite batch and a new content manager.
			using (var file = File.OpenRead("Saved/MenuManager.xml"))
				loaded = MenuManager.Load(file, fixture.Game, fixture.Game.GraphicsDevice, saved.SpriteBatch, fixture.NewContent());

			Assert.Equal(new[] { "Saved/Main.xml", "Saved/Options.xml", "Saved/Credits.xml" }, loaded.MenuPaths);
			var actual = loaded.Menus.Values.Concat(loaded.PopUps.Values).ToDictionary(m => m.Name, m => m.MenuItems.Concat(m.InactiveItems).Select(i => i.ToString()).ToList());
			Assert.Equal(expected, actual);
			Assert.Equal("Main", loaded.ActualMenu);
			Assert.Equal(60, saved.MoveCoefficient);
			// MoveCoefficient must keep its loaded value of 60 through the save and reload.
			Assert.Equal(60, loaded.MoveCoefficient);
		}
	}
}
