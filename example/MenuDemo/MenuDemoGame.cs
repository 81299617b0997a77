using System;
using BrariTro.TextureMenu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MenuDemo
{
	/// <summary>
	/// The host game: loads the menus of Menu/MenuManager.xml and hands them update and draw.
	/// Menu actions with Target="Game" call its public methods.
	/// </summary>
	public class MenuDemoGame : Game
	{
		private readonly GraphicsDeviceManager graphics;
		private SpriteBatch spriteBatch;

		public MenuDemoGame()
		{
			graphics = new GraphicsDeviceManager(this);
			Content.RootDirectory = "Content";
			IsMouseVisible = true;
		}

		protected override void LoadContent()
		{
			spriteBatch = new SpriteBatch(GraphicsDevice);
			MenuManager.Load("Menu/MenuManager.xml", this, GraphicsDevice, spriteBatch, Content);
		}

		protected override void UnloadContent()
		{
			MenuManager.Current.Dispose();
		}

		protected override void Update(GameTime gameTime)
		{
			MenuManager.Current.Update(gameTime);
			base.Update(gameTime);
		}

		protected override void Draw(GameTime gameTime)
		{
			GraphicsDevice.Clear(Color.Black);
			MenuManager.Current.Draw(gameTime);
			base.Draw(gameTime);
		}

		/// <summary>
		/// Changes the back buffer to "WIDTHxHEIGHT" and lets the menus follow.
		/// </summary>
		public void ChangeResolution(string size)
		{
			var wh = size.Split('x');
			graphics.PreferredBackBufferWidth = int.Parse(wh[0]);
			graphics.PreferredBackBufferHeight = int.Parse(wh[1]);
			graphics.ApplyChanges();
			MenuManager.Current.Resized();
			((IInlineList)MenuManager.Current.Displayables["listChangeResolution"]).SettingsApplied();
		}

		public void ShowMessage(string text)
		{
			MenuManager.Current.ShowMessageBox(text, false);
		}

		[STAThread]
		public static void Main()
		{
			using (var game = new MenuDemoGame())
				game.Run();
		}
	}
}
