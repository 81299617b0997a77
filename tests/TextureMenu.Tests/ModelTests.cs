/*
 * Tests the model presets and cloning. The constructor loads a fresh manager, because Clone and
 * fixture.Draw work on MenuManager.Current. ModelCollector is saved as XML under Configuration,
 * loaded back through a content manager, and its presets are then looked up by name, by mesh id
 * and by index.
 */
using System;
using System.IO;
using BrariTro.Episode1.Configuration;
using BrariTro.TextureMenu;
using Microsoft.Xna.Framework;
using Xunit;

namespace TextureMenu.Tests
{
	[Collection("Game")]
	public class ModelTests
	{
		private readonly GameFixture fixture;

		public ModelTests(GameFixture fixture)
		{
			this.fixture = fixture;
			fixture.Load();
		}

		[Fact]
		public void ModelCollectorSavesLoadsAndLooksUpPresets()
		{
			var hero = new ModelPreset { ModelName = "Hero", PreviewPath = "models/red" };
			hero.Textures.Add(new TextureItem { MeshId = "body", Path = "models/green" });
			hero.Textures.Add(new TextureItem { MeshId = "head", Path = "models/blue" });
			// SaveXML writes Configuration/ModelCollector.xml relative to the current directory,
			// which the fixture set to the test binaries' folder, and that folder must exist
			// before the save.
			Directory.CreateDirectory("Configuration");
			new ModelCollector { hero, new ModelPreset { ModelName = "Level" } }.SaveXML();
			Assert.True(File.Exists("Configuration/ModelCollector.xml"));

			var loaded = ModelCollector.Load(fixture.NewContent());
			Assert.Equal(2, loaded.Count);
			var preset = loaded["Hero"];
			Assert.NotNull(preset.Preview);
			Assert.Equal("models/blue", preset["head"].Path);
			// A preset's texture can be reached by mesh id or by position, and both ways return
			// the same object.
			Assert.Same(preset[1], preset["head"]);
			Assert.True(preset[0].ContentLoaded);
			// Looking up a name that has no preset throws instead of returning null.
			Assert.Throws<InvalidOperationException>(() => loaded["Nobody"]);

			preset.Dispose();
			Assert.True(preset.Preview.IsDisposed);
			Assert.False(preset["body"].ContentLoaded);

			Assert.Contains("LOAD FAILURE: models/none", GameFixture.ErrorOf(() => new TextureItem { Path = "models/none" }.LoadContent(fixture.NewContent())));
		}

		[Fact]
		public void CloneIsALoadedDeepCopyWithTheSameOwner()
		{
			var button = (Button)MenuManager.Current.Displayables["buttonExit"];
			// The clone is a separate button with its own Action, but it keeps the same Owner and
			// comes back with its content already loaded.
			var copy = (Button)button.Clone(fixture.NewContent());
			Assert.NotSame(button, copy);
			Assert.Same(button.Owner, copy.Owner);
			Assert.True(copy.ContentLoaded);
			Assert.Equal(button.Bounds, copy.Bounds);
			Assert.NotSame(button.Action, copy.Action);
			Assert.Equal("Exit", copy.Action.Method);
			copy.Dispose();
			// Drawing after the copy is disposed checks that the original button still draws.
			fixture.Draw();
		}
	}
}
