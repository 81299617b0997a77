using System;
using BrariTro.TextureMenu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace TextureMenu.Tests
{
	[Collection("Game")]
	public class MenuTests
	{
		private readonly MenuManager manager;
		private readonly Menu main;

		public MenuTests(GameFixture fixture)
		{
			manager = fixture.Load();
			manager.ResetInput();
			main = manager["Main"];
		}

		private void Perform(string item)
		{
			main.ActionPerformed((AMenuItem)manager.Displayables[item]);
		}

		[Fact]
		public void KeysMoveSelectionOncePerPressPerformAndGoBack()
		{
			AMenuItem activated = null, deactivated = null;
			main.MenuItemActivated += mi => activated = mi;
			main.MenuItemDeactivated += mi => deactivated = mi;

			GameFixture.Press(manager, Keys.Down);
			main.Update(new GameTime());
			Assert.Equal(1, main.SelectedItem);
			Assert.Same(manager.Displayables["buttonCredits"], activated);
			Assert.Same(manager.Displayables["buttonOptions"], deactivated);
			Assert.True(activated.IsSelected && !deactivated.IsSelected);

			// The key is now held in both states, so selection must not move again.
			manager.LastKeyboardState = manager.ActualKeyboardState;
			main.Update(new GameTime());
			Assert.Equal(1, main.SelectedItem);

			GameFixture.Press(manager, Keys.Up);
			main.Update(new GameTime());
			Assert.Equal(0, main.SelectedItem);

			GameFixture.Press(manager, Keys.Enter);
			main.Update(new GameTime());
			Assert.True(manager.IsMoving);
			while (manager.IsMoving)
				manager.Update(new GameTime());
			Assert.Equal("Options", manager.ActualMenu);

			GameFixture.Press(manager, Keys.Escape);
			manager["Options"].Update(new GameTime());
			while (manager.IsMoving)
				manager.Update(new GameTime());
			Assert.Equal("Main", manager.ActualMenu);
		}

		[Fact]
		public void TraverseWrapsAroundAndSkipsDisabledItems()
		{
			main.PreviousItem();
			// Main holds nine items; going back from the first wraps to the last.
			Assert.Equal(8, main.SelectedItem);
			main.NextItem();
			Assert.Equal(0, main.SelectedItem);
			main.TraverseItems(5);
			main.NextItem();
			// Index 6 is passed over in both directions.
			Assert.Equal(7, main.SelectedItem);
			main.PreviousItem();
			Assert.Equal(5, main.SelectedItem);

			// With index 8 disabled, going back from 0 wraps onto 7.
			main.MenuItems[8].IsEnabled = false;
			main.TraverseItems(-5);
			main.PreviousItem();
			Assert.Equal(7, main.SelectedItem);
		}

		[Fact]
		public void ActionsCallManagerGameItemAndStaticTargets()
		{
			Perform("buttonMessage");
			Assert.True(manager.DisplayPopUp);
			Assert.Equal("Hello from the game", ((Label)manager.Displayables["labelMBox"]).Text);

			Perform("buttonPlay");
			Assert.Equal(MediaState.Playing, MediaPlayer.State);
			Perform("buttonStop");
			Assert.Equal(MediaState.Stopped, MediaPlayer.State);

			var check = (Checkbox)manager.Displayables["checkboxSound"];
			manager["Options"].ActionPerformed(check);
			Assert.True(check.IsChecked);

			Perform("buttonOptions");
			Assert.True(manager.IsMoving);
		}

		[Fact]
		public void FailingActionIsReportedAndTheGameGoesOn()
		{
			var failure = new Button { Action = new MenuItemAction { Target = "Manager", Method = "NoSuchMethod" } };
			// The failed call is reported on standard error and the menu keeps handling actions.
			Assert.Contains("INVOCATION FAILURE: Manager.NoSuchMethod", GameFixture.ErrorOf(() => main.ActionPerformed(failure)));
			Perform("buttonCredits");
			Assert.True(manager.IsMoving);
		}
	}
}
