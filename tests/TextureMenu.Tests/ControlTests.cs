/*
 * Tests the controls of the Options and Credits menus from the example's menu files. The
 * constructor loads a fresh manager through the shared fixture, resets its input and opens
 * Options, so each test starts from the state the files describe. Keyboard tests fake a fresh key
 * press with GameFixture.Press and then update only the control under test. Drawing tests read
 * pixels from fixture.Draw, where row r and column c of the 800-pixel-wide back buffer sit at
 * index r * 800 + c.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BrariTro.TextureMenu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace TextureMenu.Tests
{
	/// <summary>
	/// Sharing the "Game" collection gives these tests the single GameFixture, and xUnit does not
	/// run tests of one collection in parallel, which matters because they all change
	/// MenuManager.Current and the console streams.
	/// </summary>
	[Collection("Game")]
	public class ControlTests
	{
		private readonly GameFixture fixture;
		private readonly MenuManager manager;
		private readonly Menu options;

		public ControlTests(GameFixture fixture)
		{
			this.fixture = fixture;
			manager = fixture.Load();
			manager.ResetInput();
			manager.SetMenu("Options");
			options = manager["Options"];
		}

		/// <summary>
		/// Only the given item is updated, not the whole manager, so the key press reaches this
		/// control alone and no other item or menu reacts to it.
		/// </summary>
		private void Press(AMenuItem item, params Keys[] keys)
		{
			GameFixture.Press(manager, keys);
			((IUpdateableItem)item).Update(new GameTime());
		}

		[Fact]
		public void CheckboxTogglesByActionAndSpace()
		{
			var check = (Checkbox)manager.Displayables["checkboxSound"];
			var changes = 0;
			check.CheckedChanged += c => changes++;
			// The checkbox starts unchecked. NextItem moves the selection onto it, so
			// ActionPerformed toggles it to checked, and Space toggles it back. Each toggle raises
			// CheckedChanged once, which gives the count of 2.
			options.NextItem();
			options.ActionPerformed();
			Assert.True(check.IsChecked);
			Press(check, Keys.Space);
			Assert.False(check.IsChecked);
			Assert.Equal(2, changes);
		}

		[Fact]
		public void TextboxTypesMovesDeletesAndKeepsMaxLength()
		{
			// Letters come out lower case without Shift, Shift turns D1 into "!", and keys that
			// produce no character give an empty string.
			Assert.Equal("a", Textbox.ConvertKeyToChar(Keys.A, false));
			Assert.Equal("!", Textbox.ConvertKeyToChar(Keys.D1, true));
			Assert.Equal("", Textbox.ConvertKeyToChar(Keys.Up, false));

			var text = (Textbox)manager.Displayables["textboxName"];
			// Trace from the loaded text "Player": Shift+X appends "X" to give "PlayerX", Left
			// moves the cursor before the X, Back removes the "r" before the cursor to give
			// "PlayeX", and Delete removes the X after it to give "Playe".
			options.TraverseItems(2);
			Press(text, Keys.LeftShift, Keys.X);
			Assert.Equal("PlayerX", text.Text);
			Press(text, Keys.Left);
			Press(text, Keys.Back);
			Press(text, Keys.Delete);
			Assert.Equal("Playe", text.Text);
			// MaxLength now equals the current length of 5, so typing A adds nothing.
			text.MaxLength = 5;
			Press(text, Keys.A);
			Assert.Equal("Playe", text.Text);
			text.Dispose();
			// Frame is a private texture field, read through reflection to confirm that Dispose
			// released it.
			Assert.True(((Texture2D)typeof(Textbox).GetField("Frame", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(text)).IsDisposed);
		}

		[Fact]
		public void ListViewScrollsWithSelectionAndTextureListShowsPreviews()
		{
			var list = (ListView)manager.Displayables["listViewLevel"];
			list.NextItem();
			list.NextItem();
			list.NextItem();
			// Three NextItem steps from the list's start land on "Insane", and the selected
			// option's text becomes the action's Param.
			Assert.Equal("Insane", list.Action.Param);
			var models = (InlineTextureList)manager.Displayables["listModel"];
			models.NextItem();
			Assert.Equal("Green", models.SelectedValue.ModelName);
			Assert.NotNull(models.SelectedValue.Preview);

			var pixels = fixture.Draw();
			// The pixel at row 290, column 590 must show the colour drawn for the lists in their
			// new state.
			Assert.Equal(new Color(60, 90, 200), pixels[290 * 800 + 590]);
			list.TraverseItems(10);
			Assert.Equal("Nightmare", list.Action.Param);

			list.TraverseItems(-10);
			// A click is the left button pressed in the last state and released in the current
			// one, both at (300, 275). After TraverseItems(-10), the option under that point is
			// "Normal".
			var click = new MouseState(300, 275, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
			typeof(MenuManager).GetProperty(nameof(MenuManager.ActualMouseState)).SetValue(manager, click);
			manager.LastMouseState = new MouseState(300, 275, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
			list.Update(new GameTime());
			Assert.Equal("Normal", list.Action.Param);
		}

		[Fact]
		public void InlineStringListRevertsUnlessSettingsApplied()
		{
			var list = (InlineStringList)manager.Displayables["listChangeResolution"];
			// The options are replaced by three known values, and the menu is opened again before
			// the selection changes.
			list.Options = new List<string> { "640x480", "800x480", "1024x600" };
			manager.SetMenu("Options");
			list.NextItem();
			Assert.Equal("800x480", list.Action.Param);
			// Deactivating the menu without SettingsApplied puts both the selection and the
			// action's Param back to the value they had at activation.
			options.Deactivated();
			Assert.Equal("640x480", list.SelectedValue);
			Assert.Equal("640x480", list.Action.Param);

			manager.SetMenu("Options");
			// PreviousItem from the first option, 640x480, moves to the last one, 1024x600.
			// Because SettingsApplied was called, deactivating keeps that choice.
			list.PreviousItem();
			list.SettingsApplied();
			options.Deactivated();
			Assert.Equal("1024x600", list.SelectedValue);
			// Assigning an index of -4 leaves the selected value at 1024x600.
			list.SelectedIndex = -4;
			Assert.Equal("1024x600", list.SelectedValue);

			list.Dispose();
			list.LoadContent(fixture.NewContent());
			// MenuActivated is a private event of Menu, read through reflection. After a Dispose
			// and LoadContent cycle it must still hold exactly two handlers.
			var activated = (Delegate)typeof(Menu).GetField("MenuActivated", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(options);
			Assert.Equal(2, activated.GetInvocationList().Length);
		}

		[Fact]
		public void ScrollPanelScrollsBySpeedAndWrapsAtEnd()
		{
			var panel = (ScrollPanel)manager.Displayables["scrollCredits"];
			var half = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(500));
			// Two 500 ms updates make one second of scrolling at the panel's speed, which puts the
			// first item at Y 30.
			panel.Update(half);
			panel.Update(half);
			Assert.Equal(30, panel.Items[0].Bounds.Y);
			// A further 100 ms carries the first item past the panel's end, so it wraps around to
			// Y 260, while the second item simply moves on to Y 67.
			panel.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(100)));
			Assert.Equal(260, panel.Items[0].Bounds.Y);
			Assert.Equal(67, panel.Items[1].Bounds.Y);
		}

		[Fact]
		public void CreditsDrawRectangleAndFittedImage()
		{
			manager.SetMenu("Credits");
			var pixels = fixture.Draw();
			// The pixel at row 100, column 100 must have the rectangle's colour.
			Assert.Equal(new Color(200, 60, 60), pixels[100 * 800 + 100]);
			var above = pixels[90 * 800 + 695];
			var image = pixels[100 * 800 + 695];
			// In column 695, the pixel at row 90 is mostly blue and the one at row 100 mostly red,
			// which places the top edge of the fitted image between those two rows.
			Assert.True(above.B > above.R);
			Assert.True(image.R > image.B);

			var rectangle = manager.Displayables["rectangleCredits"];
			var logo = (ImageItem)manager.Displayables["imageLogo"];
			rectangle.Dispose();
			logo.Dispose();
			Assert.True(logo.Texture.IsDisposed);
			Assert.False(logo.ContentLoaded);
			// The rectangle reloads with a null content manager and draws its colour again after
			// Dispose.
			rectangle.LoadContent(null);
			Assert.Equal(new Color(200, 60, 60), fixture.Draw()[100 * 800 + 100]);

			// ErrorOf would pass an exception on, so this line also shows that a missing texture
			// is reported on standard error as "LOAD FAILURE: " plus its path, not thrown.
			Assert.Contains("LOAD FAILURE: images/none", GameFixture.ErrorOf(() => new ImageItem { TexturePath = "images/none" }.LoadContent(fixture.NewContent())));
		}
	}
}
