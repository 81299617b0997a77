using System;
using System.IO;
using BrariTro.TextureMenu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MenuDemo;
using Xunit;

namespace TextureMenu.Tests
{
	/// <summary>
	/// The example game, started once; each test loads its menus anew, as the game's LoadContent does.
	/// </summary>
	public class GameFixture : IDisposable
	{
		public readonly MenuDemoGame Game = new MenuDemoGame();

		public GameFixture()
		{
			// Relative paths such as "Content", "Menu/MenuManager.xml" and "Configuration" resolve
			// next to the test binaries.
			Directory.SetCurrentDirectory(AppContext.BaseDirectory);
			// One frame initialises the graphics device and loads the game's content.
			Game.RunOneFrame();
		}

		public ContentManager NewContent()
		{
			// A new ContentManager has its own cache, so assets one test disposes are not handed
			// to another.
			return new ContentManager(Game.Services, "Content");
		}

		public MenuManager Load()
		{
			return MenuManager.Load("Menu/MenuManager.xml", Game, Game.GraphicsDevice, new SpriteBatch(Game.GraphicsDevice), NewContent());
		}

		/// <summary>
		/// Draws the current menus into a back-buffer-sized target and returns its pixels.
		/// </summary>
		public Color[] Draw()
		{
			var pp = Game.GraphicsDevice.PresentationParameters;
			using (var target = new RenderTarget2D(Game.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight))
			{
				Game.GraphicsDevice.SetRenderTarget(target);
				// Untouched pixels stay black, which the tests compare against.
				Game.GraphicsDevice.Clear(Color.Black);
				MenuManager.Current.Draw(new GameTime());
				// The device goes back to the back buffer before the target's pixels are read.
				Game.GraphicsDevice.SetRenderTarget(null);
				var pixels = new Color[target.Width * target.Height];
				target.GetData(pixels);
				return pixels;
			}
		}

		/// <summary>
		/// Makes the manager see these keys held now and none in the update before.
		/// </summary>
		public static void Press(MenuManager manager, params Keys[] keys)
		{
			typeof(MenuManager).GetProperty(nameof(MenuManager.ActualKeyboardState)).SetValue(manager, new KeyboardState(keys));
			// Nothing held before means the keys count as newly pressed, not held.
			manager.LastKeyboardState = new KeyboardState();
		}

		/// <summary>
		/// Runs the action and returns what it wrote to standard error.
		/// </summary>
		public static string ErrorOf(Action action)
		{
			var error = new StringWriter();
			var old = Console.Error;
			Console.SetError(error);
			// Standard error is restored even if the action throws; the exception still
			// propagates.
			try
			{
				action();
			}
			finally
			{
				Console.SetError(old);
			}
			return error.ToString();
		}

		public void Dispose()
		{
			Game.Dispose();
		}
	}

	/// <summary>
	/// Binds the "Game" collection to a single GameFixture created once for all its classes.
	/// </summary>
	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<GameFixture>
	{
	}
}
