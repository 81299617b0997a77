/*
 * Tests MenuManager against the example's menu files. Each test gets a freshly loaded manager from
 * the shared fixture, which also makes it MenuManager.Current. The tests follow the manager
 * through loading, drawing, slide transitions driven by Update, pop-ups and message boxes,
 * resizing, exit and disposal.
 */
using System;
using System.Linq;
using BrariTro.TextureMenu;
using Microsoft.Xna.Framework;
using Xunit;

namespace TextureMenu.Tests
{
	[Collection("Game")]
	public class MenuManagerTests
	{
		private readonly GameFixture fixture;
		private readonly MenuManager manager;

		public MenuManagerTests(GameFixture fixture)
		{
			this.fixture = fixture;
			manager = fixture.Load();
		}

		[Fact]
		public void LoadReadsEveryMenuPopupAndDisplayModeAndActivatesTheFirstMenu()
		{
			// Load makes the new manager the static Current, which the game and the controls reach
			// through MenuManager.Current.
			Assert.Same(manager, MenuManager.Current);
			Assert.Equal(new[] { "Main", "Options", "Credits" }, manager.Menus.Keys);
			Assert.Equal(new[] { "MessageBox", "Popup" }, manager.PopUps.Keys);
			Assert.Equal(60, manager.MoveCoefficient);
			Assert.NotNull(manager.NormalFont);
			Assert.Contains("labelMBox", manager.Displayables.Keys);
			Assert.Contains("scrollCredits", manager.Displayables.Keys);
			var modes = ((InlineStringList)manager.Displayables["listChangeResolution"]).Options;
			Assert.NotEmpty(modes);
			// Every entry of the resolution list must have the WIDTHxHEIGHT form, because
			// ChangeResolution splits it at 'x' and parses both halves.
			Assert.All(modes, m => Assert.Matches(@"^\d+x\d+$", m));
			Assert.Equal("Main", manager.ActualMenu);
			Assert.False(manager.IsMoving);
			Assert.True(manager["Main"].MenuItems[0].IsSelected);
		}

		[Fact]
		public void DrawShowsBackgroundAndSelectedItem()
		{
			var pixels = fixture.Draw();
			// On the first menu, row 88, column 247 shows the colour of the selected item, and a
			// pixel near the bottom-left corner is covered by the background.
			Assert.Equal(new Color(255, 200, 0), pixels[88 * 800 + 247]);
			Assert.NotEqual(Color.Black, pixels[470 * 800 + 10]);
		}

		[Fact]
		public void NextMenuSlidesMenusAndLayersThenBackReturns()
		{
			var gt = new GameTime();
			manager.NextMenu("Options");
			Assert.True(manager.IsMoving);
			var updates = 0;
			for (; manager.IsMoving; updates++)
				manager.Update(gt);
			// The slide takes MoveCoefficient + 1 updates before IsMoving turns false, which is 61
			// updates for the loaded value of 60.
			Assert.Equal(manager.MoveCoefficient + 1, updates);
			Assert.Equal("Options", manager.ActualMenu);
			Assert.Equal(Point.Zero, manager["Options"].Position);
			// At the end of the slide, the first background layer has moved left by -800 * 60 /
			// 240, which is -200 pixels.
			Assert.Equal(-800 * 60 / 240, manager.BackgroundLayers[0].Bounds.X);

			manager.Back();
			while (manager.IsMoving)
				manager.Update(gt);
			Assert.Equal("Main", manager.ActualMenu);
			Assert.Equal(0, manager.BackgroundLayers[0].Bounds.X);
			// On the first menu there is nothing to go back to, so Back starts no slide.
			manager.Back();
			Assert.False(manager.IsMoving);

			// SetMenu switches menus at once, without a slide.
			manager.SetMenu("Credits");
			Assert.Equal("Credits", manager.ActualMenu);
			Assert.False(manager.IsMoving);
		}

		[Fact]
		public void PopupShowsAndHidesWithEvent()
		{
			string hidden = null;
			manager.PopUpHidden += name => hidden = name;
			// Hiding when no pop-up is shown raises no PopUpHidden event.
			manager.HidePopup();
			Assert.Null(hidden);
			manager.ShowPopup("Popup");
			Assert.True(manager.DisplayPopUp);
			manager.HidePopup();
			Assert.False(manager.DisplayPopUp);
			Assert.Equal("Popup", hidden);
		}

		[Fact]
		public void MessageBoxShowsTextIconAndButton()
		{
			manager.ShowMessageBox("Careful", true);
			Assert.Equal("MessageBox", manager.ActivePopUp);
			Assert.Equal("Careful", ((Label)manager.Displayables["labelMBox"]).Text);
			Assert.True(manager.Displayables["warningIconMBox"].Visible);
			Assert.False(manager.Displayables["infoIconMBox"].Visible);
			Assert.True(manager.Displayables["buttonMBox1"].Visible);

			// A modal message box also shows its text, but with the info icon and with its button
			// hidden.
			manager.ShowModalMessageBox("Wait", false);
			Assert.True(manager.Displayables["infoIconMBox"].Visible);
			Assert.False(manager.Displayables["buttonMBox1"].Visible);
		}

		[Fact]
		public void AnimatedLayerLoopsOverItsMotion()
		{
			var cloud = manager.AnimatedBackgroundLayers.Single();
			var start = cloud.Bounds.Location;
			var path = Enumerable.Range(0, 7).Select(_ => { cloud.Update(new GameTime()); return cloud.Bounds.Location - start; }).ToArray();
			// Seven updates trace a six-step loop of offsets, (1,1), (2,1), (3,0), (2,-1), (1,-1),
			// (0,0), after which the seventh update starts again at (1,1).
			Assert.Equal(new[] { new Point(1, 1), new Point(2, 1), new Point(3, 0), new Point(2, -1), new Point(1, -1), new Point(0, 0), new Point(1, 1) }, path);
		}

		[Fact]
		public void ResizedScalesMenusFontsAndLayers()
		{
			try
			{
				// Going from 800x480 to 1000x600 gives a scale of 1.25 on both axes, and every
				// menu rectangle, pop-up rectangle and background layer follows that scale.
				fixture.Game.ChangeResolution("1000x600");
				Assert.Equal(1.25, MenuManager.ScaleX);
				Assert.Equal(1.25, MenuManager.ScaleY);
				Assert.Equal(new Rectangle(312, 87, 375, 45), manager.Displayables["buttonOptions"].Bounds);
				Assert.Equal(new Rectangle(437, 350, 125, 45), manager.Displayables["buttonMBox1"].Bounds);
				Assert.Equal(600, manager.BackgroundLayers[0].Bounds.Height);
				manager.ShowMessageBox("Hi", false);
				Assert.Equal(new Color(48, 112, 224), fixture.Draw()[280 * 1000 + 227]);
				manager.HidePopup();
				// Reloading the manager after the resize keeps the scaled bounds.
				manager.ReloadManager();
				while (manager.IsMoving)
					manager.Update(new GameTime());
				Assert.Equal(new Rectangle(312, 87, 375, 45), manager.Displayables["buttonOptions"].Bounds);
				// At 1000x400 only the height changes, and the background layer's height follows
				// it to 400.
				fixture.Game.ChangeResolution("1000x400");
				Assert.Equal(400, manager.BackgroundLayers[0].Bounds.Height);
			}
			finally
			{
				// The back buffer is always restored to 800x480, because the other tests compute
				// pixel indexes with a width of 800.
				fixture.Game.ChangeResolution("800x480");
			}
		}

		[Fact]
		public void ExitEndsTheGame()
		{
			var exited = false;
			EventHandler<EventArgs> onExit = (s, e) => exited = true;
			fixture.Game.Exiting += onExit;
			manager["Main"].ActionPerformed((AMenuItem)manager.Displayables["buttonExit"]);
			// Exiting is only seen to fire after one more frame has run. The handler is removed
			// again so it does not outlast this test.
			fixture.Game.RunOneFrame();
			fixture.Game.Exiting -= onExit;
			Assert.True(exited);
		}

		[Fact]
		public void DisposeReleasesContent()
		{
			var button = manager.Displayables["buttonOptions"];
			var sky = manager.BackgroundLayers[0];
			var credits = (ScrollPanel)manager.Displayables["scrollCredits"];
			// Dispose empties the manager's dictionaries and unloads every item, including the
			// items nested inside a scroll panel.
			manager.Dispose();
			Assert.Empty(manager.Menus);
			Assert.Empty(manager.Displayables);
			Assert.False(button.ContentLoaded);
			Assert.True(sky.Texture.IsDisposed);
			Assert.False(credits.ContentLoaded);
			Assert.False(credits.Items[0].ContentLoaded);
		}
	}
}
