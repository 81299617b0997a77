/*
 * Runs a set of XML-described menu screens and popups: Load deserializes the manager, attaches the
 * game, device and sprite batch, and LoadContent deserializes every screen and registers each of
 * its items by name in one shared lookup. Every Update snapshots keyboard, gamepad, mouse, touch
 * and PC gamepad input, then sends the frame to the shown popup, to the current menu, or to a
 * running slide transition, and finally copies the snapshot into the Last* properties so the hit
 * tests can detect press edges. NextMenu starts a slide that Update advances for MoveCoefficient
 * frames before the incoming menu becomes ActualMenu. Creating a new instance disposes the
 * previous Current.
 */
namespace BrariTro.TextureMenu 
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using System.Xml.Serialization;
	using ExternalClasses.Controls;
	using BrariTro.Episode1.Levels;
    using BrariTro.Util;
	using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Input.Touch;
	using Nuclex.Input;


	[XmlInclude(typeof(BackgroundLayer))]
	[XmlInclude(typeof(BackgroundLayerAnimated))]
	public class MenuManager 
	{
		/// <summary>
		/// Set in Resized to viewport width divided by BaseWidth, for example 1920 / 1280 = 1.5;
		/// the constructor sets it to 1 while it is still 0, so it reads 1 before the first Resized
		/// call.
		/// </summary>
		public static double ScaleX
		{
			get;
			private set;
		}
		
		public static double ScaleY
		{
			get;
			private set;
		}
		
		/// <summary>
		/// The most recently constructed instance; the constructor disposes the one it replaces.
		/// </summary>
		[XmlIgnore]
		public static MenuManager Current
		{
			get;
			private set;
		}
		
		[XmlElement]
		public int BaseWidth
		{
			get;
			set;
		}
		
		[XmlElement]
		public int BaseHeight
		{
			get;
			set;
		}
		
		/// <summary>
		/// Number of Update frames a slide lasts and the divisor of the per-frame slide step; Load
		/// halves the value read from XML, so an XML value of 0 or 1 leaves 0 and NextMenu then
		/// divides by zero.
		/// </summary>
		[XmlElement]
		public int MoveCoefficient
		{
			get;
			set;
		}
		
        [XmlArrayItem(@"Path")]
		[XmlArray]
		public string[] MenuPaths
		{
			get;
			set;
		}
		
		[XmlArrayItem(@"Path")]
		[XmlArray]
		public string[] PopupPaths
		{
			get;
			set;
		}
		
        /// <summary>
        /// One array holds plain layers and, under the AnimatedLayer element name, animated layers;
        /// LoadContent sorts it by Order, which is also the drawing order.
        /// </summary>
        [XmlArrayItem(Type=typeof(BackgroundLayerAnimated), ElementName=@"AnimatedLayer")]
		[XmlArray]
		[XmlArrayItem(typeof(BackgroundLayer))]
		public BackgroundLayer[] BackgroundLayers
		{
			get;
			set;
		}
		
		[XmlElement]
		public string ActivePopUp
		{
			get;
			set;
		}
		
        /// <summary>
        /// Sorted subset of BackgroundLayers that are animated; only these are updated while no
        /// slide runs, whereas a slide updates every layer.
        /// </summary>
        [XmlIgnore]
		public BackgroundLayer[] AnimatedBackgroundLayers
		{
			get;
			set;
		}
		
		public string MessageBoxPath
		{
			get;
			set;
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public bool ContentLoaded
		{
			get;
			set;
		}
		
		/// <summary>
		/// Flat lookup of every active and inactive item of every loaded screen by Name; because
		/// Dictionary.Add is used, item names must be unique across all screens.
		/// </summary>
		[XmlIgnore]
		public Dictionary<string,ADisplayable> Displayables
		{
			get;
			set;
		}
		
		[XmlIgnore]
		public SpriteFont NormalFont
		{
			get;
			private set;
		}
		
		/// <summary>
		/// A 1x1 texture stretched over the whole viewport behind a shown popup.
		/// </summary>
		[XmlIgnore]
		public Texture2D FadeTexture
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Raised by HidePopup with the ActivePopUp name, only when a popup was actually displayed.
		/// </summary>
		public event Action<string> PopUpHidden;
		
		/// <summary>
		/// Each Actual* input property is filled by BeginUpdate and copied into its Last* partner
		/// by FinalizeUpdate, so during an Update the Last* value is the previous frame.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public KeyboardState ActualKeyboardState
		{
			get; private set;
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public KeyboardState LastKeyboardState
		{
			get;
			set;
		}
		
		[XmlIgnore]
		[Browsable(false)]
		public GamePadState ActualGamepadState
		{
			get; private set;
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public GamePadState LastGamepadState
		{
			get;
			set;
		}
		
		[XmlIgnore]
		[Browsable(false)]
		public List<GestureSample> ActualGestureSamples
		{
			get; private set;
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public List<GestureSample> LastGestureSamples
		{
			get;
			set;
		}
		
		[XmlIgnore]
		[Browsable(false)]
		public TouchCollection ActualTouches
		{
			get; private set;
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public TouchCollection LastTouches
		{
			get;
			set;
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public PCGamePadState ActualPCGamepadState
		{
			get; private set;
		}
		
		[XmlIgnore]
		[Browsable(false)]
		public PCGamePadState LastPCGamepadState
		{
			get;
			set;
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public MouseState ActualMouseState
		{
			get; private set;
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public MouseState LastMouseState
		{
			get;
			set;
		}
		
		[XmlIgnore]
		public Dictionary<string,Menu> Menus
		{
			get;
			private set;
		}
		
		[XmlIgnore]
		public Dictionary<string,Menu> PopUps
		{
			get;
			private set;
		}
		
		[XmlIgnore]
		public string ActualMenu
		{
			get;
			set;
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public SpriteBatch SpriteBatch
		{
			get;
			set;
		}
		
		[XmlIgnore]
		[Browsable(false)]
		public Game Game
		{
			get; private set;
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public GraphicsDevice GraphicsDevice
		{
			get;
			set;
		}

        /// <summary>
        /// True from a NextMenu call that starts a slide until the Update frame that completes it.
        /// </summary>
        [XmlIgnore]
		public bool IsMoving {
			get {
				return this.next != null;
			}
		}
		
		[XmlIgnore]
		public bool DisplayPopUp
		{
			get; private set;
		}
		
		[XmlIgnore]
		public Menu this[string menuName]
		{
			get {
				                        return Menus[menuName];
			}
		}
		
		
		/// <summary>
		/// Menu sliding in; null when no slide runs.
		/// </summary>
		private Menu next;
		/// <summary>
		/// Menus left by NextMenu; Back returns to the top entry.
		/// </summary>
		private Stack<Menu> history;
		/// <summary>
		/// Sign of the slide direction, -1 or 1; it flips after each completed slide so consecutive
		/// slides alternate sides.
		/// </summary>
		private int deltaDir = -1;
		private ContentManager loader;
		/// <summary>
		/// Frames counted since the last accepted hit test; shared by every key and button, and
		/// reset to 0 by any accepted hit.
		/// </summary>
		internal int cycles;
		private Label messageBoxLabel;
		private ImageItem messageBoxInfo;
		private ImageItem messageBoxWarning;
		private Button messageBoxButton;
		/// <summary>
		/// Per-frame offset applied to both menus during a slide.
		/// </summary>
		private Point deltaMenu;
		private int moveCycles;
		/// <summary>
		/// Viewport size recorded by SetOldSize; Resized scales screens relative to it.
		/// </summary>
		private Point oldDisplaySize;
		private InputManager input;

		/// <summary>
		/// XmlSerializer also calls this constructor, so each Load disposes the previous Current
		/// before the new instance is configured.
		/// </summary>
		public MenuManager()
		{
			this.Menus = new Dictionary<string,Menu>();
			this.PopUps = new Dictionary<string,Menu>();
			this.Displayables = new Dictionary<string,ADisplayable>(64);
			if (Current != null)
			{
                                Current.Dispose();
			}
			Current = this;
			this.history = new Stack<Menu>(8);
			if (ScaleX == 0d)
			{
                                ScaleX = 1;
			}
			if (ScaleY == 0d)
			{
                                ScaleY = 1;
			}
		}
		
		public void LoadContent(ContentManager loader)
		{
			// The loader is stored even when content is already loaded, so ReloadManager can reuse
			// it.
			this.loader=loader;
                        if (ContentLoaded == false)
                        {
                                input = PCGamePad.input;
                                // Current already refers to this instance because the constructor
                                // assigned it, so GraphicsDevice must be set before this call, as
                                // Load does.
                                FadeTexture = new Texture2D(Current.GraphicsDevice, 1, 1);
                                // Alpha 192 of 255 gives a dark overlay about 75% opaque.
                                FadeTexture.SetData(new[] {Color.FromNonPremultiplied(8, 8, 8, 192)});
                                NormalFont = loader.Load<SpriteFont>(@"menu\fonts\normal1");                              
                                
                                BackgroundLayers=
                                    (from bl in BackgroundLayers orderby bl.Order select bl).ToArray();
                                AnimatedBackgroundLayers =
                                    (from bl in BackgroundLayers where bl is BackgroundLayerAnimated orderby bl.Order select bl).ToArray();

                                // MenuPaths gets no such default, so it must be present in the
                                // XML.
                                if (PopupPaths == null)
                                {
                                    PopupPaths = new string[0];
                                }
                                foreach (var path in MenuPaths)
                                {
                                    LoadScreen(loader, path, Menus);
                                }
                                // An empty or whitespace MessageBoxPath falls back to the default
                                // file; the message box is loaded before the other popups.
                                if (MessageBoxPath == null || MessageBoxPath.Trim() == string.Empty)
                                    MessageBoxPath = @"Menu\MessageBox.xml";
                                LoadScreen(loader, MessageBoxPath, PopUps);                              
                                
                                foreach (var path in PopupPaths)
                                {
                                    LoadScreen(loader, path, PopUps);
                                }

                                // These fixed item names must exist in some loaded screen,
                                // otherwise the indexer throws KeyNotFoundException; the as casts
                                // give null when the item has another type.
                                messageBoxInfo = Displayables["infoIconMBox"] as ImageItem;
                                messageBoxWarning = Displayables["warningIconMBox"] as ImageItem;
                                messageBoxLabel = Displayables["labelMBox"] as Label;
                                messageBoxButton = Displayables["buttonMBox1"] as Button;

                                foreach (var layer in BackgroundLayers)
                                {
                                        layer.LoadContent(loader);
                                }

                                // The resolution list is rebuilt from the adapter: landscape modes
                                // only, ordered by width then height, with duplicates removed
                                // because several display modes can share one size, each written
                                // as "WxH".
                                var listChangeResolution = Displayables["listChangeResolution"] as AMenuItemList<string>;
                                listChangeResolution.Options.Clear();

                                var distinct = from dm in SpriteBatch.GraphicsDevice.Adapter.SupportedDisplayModes
                                               where dm.Width > dm.Height
                                               orderby dm.Width, dm.Height
                                               select new Point(dm.Width, dm.Height);
                                foreach (var distinctMode in distinct.Distinct())
                                {
                                    listChangeResolution.Options.Add(string.Format("{0}x{1}", distinctMode.X, distinctMode.Y));
                                }

                                // The flag is set before NextMenu; on a first load ActualMenu is
                                // null, so NextMenu shows the first entry of Menus at once without
                                // a slide.
                                ContentLoaded = true;
                                NextMenu(Menus.Values.First().Name);
                                TouchPanel.EnabledGestures = GestureType.VerticalDrag | GestureType.HorizontalDrag | GestureType.Tap;
                        }
		}
		
		/// <summary>
		/// Deserializes one screen, loads its content, adds it to the given dictionary by Name and
		/// registers all its items in Displayables; a duplicate screen or item name makes
		/// Dictionary.Add throw ArgumentException.
		/// </summary>
		private void LoadScreen(ContentManager loader, string path, Dictionary<string,Menu> dict)
		{
                        var newMenu = Menu.DeserializeXML(path);
                        newMenu.LoadContent(loader);
                        dict.Add(newMenu.Name, newMenu);
                        
                        foreach (var mi in newMenu.MenuItems)
                        {
                                Displayables.Add(mi.Name, mi);
                        }
                        foreach (var mi in newMenu.InactiveItems)
                        {
                                Displayables.Add(mi.Name, mi);
                        }
		}
		
		/// <summary>
		/// Afterwards Menus and PopUps are empty, so Update and Draw fail on the ActualMenu lookup
		/// until content is loaded again.
		/// </summary>
		public void Dispose()
		{
                        foreach (var menu in Menus.Values)
                        {
                                menu.Dispose();
                        }

                        foreach (var popmenu in PopUps.Values)
                        {
                                popmenu.Dispose();
                        }
                        PopUps.Clear();
                        Displayables.Clear();
                        Menus.Clear();
                        
                        foreach (var layer in BackgroundLayers)
                        {
                                layer.Dispose();
                        }
                        
                        ContentLoaded = false;
		}
		
		/// <summary>
		/// Capturing and copying in one step makes every Last* equal its Actual*, so keys already
		/// held produce no new press edge on the next Update.
		/// </summary>
		public void ResetInput()
		{
                        BeginUpdate();
                        FinalizeUpdate();
		}
		
		/// <summary>
		/// True on a press edge (down now, up last frame), or while held once the shared cycles
		/// counter exceeds repeatCycles; e.g. with repeatCycles 10 a held key fires on press, then
		/// again when cycles reaches 11. The default int.MaxValue allows only press edges.
		/// </summary>
		public bool HitTest(Keys key, int repeatCycles = int.MaxValue)
		{
                        if (ActualKeyboardState.IsKeyDown(key))
                        {
                                if (!LastKeyboardState.IsKeyDown(key) || cycles > repeatCycles)
                                {
                                        cycles = 0;
                                        return true;
                                }
                        }
                        return false;
		}
				
		public bool HitTest(Buttons key, int repeatCycles = int.MaxValue)
		{
                        if (ActualGamepadState.IsButtonDown(key))
                        {
                                if (!LastGamepadState.IsButtonDown(key) || cycles > repeatCycles)
                                {
                                        cycles = 0;
                                        return true;
                                }
                        }
                        return false;
		}
		
		/// <summary>
		/// Checks only the gestures read in the current frame.
		/// </summary>
		public bool TapTest(Rectangle bounds)
		{
                        foreach (var gesture in ActualGestureSamples)
                        {
                                if (gesture.GestureType == GestureType.Tap && bounds.ContainsRounded(gesture.Position))
                                {
                                        return true;
                                }
                        }
                        return false;
		}
		
		/// <summary>
		/// A click counts when the left button was pressed last frame and released now, with both
		/// the last and current cursor positions inside bounds.
		/// </summary>
		public bool MouseUpTest(Rectangle bounds)
		{
			if (LastMouseState.LeftButton == ButtonState.Pressed)
			{
				if (ActualMouseState.LeftButton == ButtonState.Released)
				{
					if (bounds.ContainsRounded(new Vector2(LastMouseState.X, LastMouseState.Y)))
					{
						return bounds.ContainsRounded(new Vector2(ActualMouseState.X, ActualMouseState.Y));
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// True on every frame the left button is held inside bounds, not only on the press edge.
		/// </summary>
		public bool MouseDownTest(Rectangle bounds)
		{
			if (ActualMouseState.LeftButton == ButtonState.Pressed)
			{
				return bounds.ContainsRounded(new Vector2(ActualMouseState.X, ActualMouseState.Y));
			}
			return false;
		}

		public bool HitTest(PCGamePadButtons key, int repeatCycles = int.MaxValue) {
                        if (ActualPCGamepadState.IsButtonDown(key))
                        {
                                if (!LastPCGamepadState.IsButtonDown(key) || cycles > repeatCycles)
                                {
                                        cycles = 0;
                                        return true;
                                }
                        }
                        return false;
		}
		/// <summary>
		/// Drains all queued gestures each frame; a fresh list is made so LastGestureSamples keeps
		/// the previous frame's list.
		/// </summary>
		private void ReadTouchInput()
		{
                        ActualTouches = TouchPanel.GetState();
                        ActualGestureSamples = new List<GestureSample>(8);
                        while (TouchPanel.IsGestureAvailable)
                        {
                                ActualGestureSamples.Add(TouchPanel.ReadGesture());
                        }
		}
		
		/// <summary>
		/// A shown popup that exists takes the whole frame: the menu and layers do not update
		/// underneath it, and cycles still advances for key repeats.
		/// </summary>
		public void Update(GameTime gameTime)
		{
			this.BeginUpdate();
                        if (DisplayPopUp && PopUps.ContainsKey(ActivePopUp))
                        {
                                PopUps[ActivePopUp].Update(gameTime);
                                cycles++;

                                FinalizeUpdate();
                                return;
                        }

                        // Idle path: only the current menu and the animated layers update, and
                        // cycles advances; during a slide cycles stays unchanged.
                        if (next == null)
                        {
                                this[ActualMenu].Update(gameTime);

                                foreach (var layer in AnimatedBackgroundLayers)
                                        layer.Update(gameTime);
                                cycles++;
                        }
                        else if (moveCycles < MoveCoefficient)
                        {
                                this[ActualMenu].Move(deltaMenu);
                                next.Move(deltaMenu);
                                foreach (var layer in BackgroundLayers)
                                {
                                        layer.Update(gameTime);
                                }
                                moveCycles++;
                        }
                        else
                        {
                                // Completion frame: layers are reset according to their Direction
                                // and the Direction is flipped, for example width 1280,
                                // coefficient 20 and a layer coefficient of 40 give X = -25600 /
                                // 40 = -640; then both menus snap to the origin, the incoming menu
                                // becomes current and deltaDir flips.
                                moveCycles = 0;
                                int slideDistance = GraphicsDevice.Viewport.Width * MoveCoefficient;
                                foreach (var layer in BackgroundLayers)
                                {
                                        layer.Bounds.Offset(-next.Position.X, 0);
                                        if (layer.Direction == 1)
                                        {
                                                layer.Bounds = new Rectangle(0, layer.Bounds.Y, layer.Bounds.Width, layer.Bounds.Height);
                                        }
                                        else
                                        {                                             
                                                layer.Bounds=new Rectangle(-slideDistance/layer.MoveCoefficient, layer.Bounds.Y, layer.Bounds.Width, layer.Bounds.Height);
                                        }
                                        layer.Direction = layer.Direction * -1;
                                }
                                this[ActualMenu].SetPosition(Point.Zero);
                                next.SetPosition(Point.Zero);
                                ActualMenu = next.Name;
                                next = null;
                                deltaDir *= -1;
                        }
			this.FinalizeUpdate();
		}
		
		private void BeginUpdate()
		{
                        ActualKeyboardState = Keyboard.GetState();
                        ActualGamepadState = GamePad.GetState(PlayerIndex.One);
                        ActualMouseState = Mouse.GetState();
                        ReadTouchInput();
                        ActualPCGamepadState = PCGamePad.AnyPCGamePadGetState();
		}
		
		/// <summary>
		/// Must run at the end of every Update path, including the early popup return, otherwise
		/// Last* would hold old input and the same press would be detected again.
		/// </summary>
		private void FinalizeUpdate()
		{
                        LastMouseState = ActualMouseState;
                        LastGamepadState = ActualGamepadState;
                        LastKeyboardState = ActualKeyboardState;
                        LastGestureSamples = ActualGestureSamples;
                        LastTouches = ActualTouches;
                        LastPCGamepadState = ActualPCGamepadState;
		}
		
		public void Draw(GameTime gt)
		{
                        // Immediate sort mode draws in call order: layers, current menu, incoming
                        // menu, fade overlay, popup.
                        SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                        Draw(SpriteBatch, Color.White);
                        SpriteBatch.End();
		}

        public void Draw(SpriteBatch spriteBatch, Color tint)
		{
                        foreach (var layer in BackgroundLayers)
                        {
                                layer.Draw(spriteBatch, tint);
                        }
                        this[ActualMenu].Draw(spriteBatch, tint);
                        if (IsMoving)
                        {
                                
                                next.Draw(spriteBatch, tint);
                        }
                        if (DisplayPopUp && ActivePopUp != null && PopUps.ContainsKey(ActivePopUp))
                        {
                                spriteBatch.Draw(FadeTexture, spriteBatch.GraphicsDevice.Viewport.Bounds, tint);
                                PopUps[ActivePopUp].Draw(spriteBatch, tint);
                        }
		}
		
		/// <summary>
		/// Two ratios are used: the change from oldDisplaySize, passed to layers and screens so
		/// they rescale from their present size, and the absolute ScaleX/ScaleY against the base
		/// size; e.g. 1280x720 to 1920x1080 passes 1.5 and 1.5. SetOldSize then makes the new size
		/// the baseline for the next call.
		/// </summary>
		public void Resized()
		{
                        var scaleX = (double)GraphicsDevice.Viewport.Width / oldDisplaySize.X;
                        var scaleY = (double)GraphicsDevice.Viewport.Height / oldDisplaySize.Y;
                        
                        ScaleX = (float)GraphicsDevice.Viewport.Width / BaseWidth;
                        ScaleY= (float)GraphicsDevice.Viewport.Height/ BaseHeight;
                        
                        if (scaleX != 1 || scaleY != 1)
                        {
                                foreach (var layer in BackgroundLayers)
                                {
                                        layer.Resized(scaleX, scaleY);
                                }
                        }

                        if (scaleX != 1 || scaleY != 1)
                        {
                                foreach (var menu in Menus.Values.Concat(PopUps.Values))
                                {
                                        menu.Resized(scaleX, scaleY);
                                }
                        }
                        SetOldSize();
		}
		
		/// <summary>
		/// NextMenu sees that the target is on top of history and pops it instead of pushing; with
		/// empty history Peek throws InvalidOperationException, which is caught, so nothing
		/// happens.
		/// </summary>
		public void Back()
		{
                        try
                        {
                                NextMenu(history.Peek().Name);
                        }
                        catch (Exception)
                        {
                        }
		}
		
		/// <summary>
		/// menuName must be a key of Menus or this throws KeyNotFoundException; the target is
		/// activated immediately, before its slide begins.
		/// </summary>
		public void NextMenu(string menuName)
		{
                        next = Menus[menuName];
                        if (ActualMenu != null)
                        {
                                try
                                {
                                        this[ActualMenu].Deactivated();
                                        // Moving to the menu on top of history counts as going
                                        // back and pops it; anything else pushes the current menu,
                                        // and the catch also pushes when Peek throws on an empty
                                        // stack.
                                        if (history.Peek() == next)
                                        {
                                                history.Pop();
                                        }
                                        else
                                        {
                                                history.Push(this[ActualMenu]);
                                        }
                                }
                                catch (Exception)
                                {
                                        history.Push(this[ActualMenu]);
                                }
                                // The incoming menu starts one width away on the side opposite
                                // deltaDir; e.g. deltaDir -1 and width 1280 place it at X = 1280,
                                // with a step of -1280 / MoveCoefficient per frame so it slides in
                                // from the right.
                                var point = new Point(-1 * this.deltaDir * GraphicsDevice.Viewport.Width, 0);
                                next.SetPosition(point);
                                deltaMenu = new Point((this.deltaDir * GraphicsDevice.Viewport.Width) / MoveCoefficient, 0);
                                moveCycles = 0;
                        }
                        else
                        {
                                // With no current menu there is nothing to slide from, so the
                                // target becomes current at once and IsMoving stays false.
                                ActualMenu = next.Name;
                                next = null;
                        }
                        this[menuName].Activated();
		}
		
		public void ClearHistory()
		{
			this.history.Clear();
		}
		
		public void Exit()
		{
                        Game.Exit();
		}
		/// <summary>
		/// Rebuilds all screens through the stored loader, then treats the old size as the base
		/// size so Resized scales the freshly loaded screens, which are in base coordinates, to the
		/// current viewport.
		/// </summary>
		public void ReloadManager() {
                        Displayables.Clear();
                        Menus.Clear();
                        PopUps.Clear();
                        ContentLoaded = false;
                        LoadContent(loader);
                        oldDisplaySize = new Point(BaseWidth, BaseHeight);
                        Resized();
		}
		
		public void SetOldSize()
		{
                        oldDisplaySize = new Point(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
		}
		
		/// <summary>
		/// Game, device and sprite batch are set before LoadContent because it uses the device and
		/// the sprite batch's adapter; SetOldSize records the starting viewport as the resize
		/// baseline, and MoveCoefficient is halved, so an XML value of 40 gives 20-frame slides.
		/// </summary>
		public static MenuManager Load(Stream input, Game game, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, ContentManager loader)
		{
                        var menuManagerSerializer = new XmlSerializer(typeof(MenuManager));
                        var result = menuManagerSerializer.Deserialize(input) as MenuManager;
                        result.Game = game;
                        result.GraphicsDevice = graphicsDevice;
                        result.SpriteBatch = spriteBatch;
                        result.SetOldSize();
                        result.MoveCoefficient /= 2;
                        result.LoadContent(loader);
                        return result;
		}
		
		/// <summary>
		/// Opens the file from title storage and disposes the stream once loading returns.
		/// </summary>
		public static MenuManager Load(string filename, Game game, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, ContentManager loader) {
                        using (var stream = TitleContainer.OpenStream(filename))
                        {
                                return Load(stream,game, graphicsDevice, spriteBatch, loader);
                        }
		}
		
		/// <summary>
		/// Switches without a slide: the old menu is deactivated, the new one is activated and
		/// placed at the origin; name must be a key of Menus.
		/// </summary>
		public void SetMenu(string name, bool clearHist)
		{
                        this[ActualMenu].Deactivated();
                        ActualMenu = name;
                        this[ActualMenu].Activated();
                        this[ActualMenu].SetPosition(Point.Zero);
                        if (clearHist)
                                history.Clear();

		}
		
		public void SetMenu(string name)
		{
                        SetMenu(name, true);
		}
		
		/// <summary>
		/// MenuPaths and PopupPaths are rebuilt as content-relative paths named after each screen;
		/// MessageBox is left out of PopupPaths because LoadContent loads it separately through
		/// MessageBoxPath, and listing it twice would make Dictionary.Add throw. Every screen is
		/// written into folder, then the manager itself as MenuManager.xml.
		/// </summary>
		public void SaveEverithing(string folder)
		{
                        var relativeFolder = ContentPathEditor.StripContentFolderPath(folder);
                        MenuPaths = (from itm in Menus.Values select Path.Combine(relativeFolder, itm.Name + ".xml")).ToArray();
                        PopupPaths = (from itm in PopUps.Values where itm.Name != @"MessageBox" select Path.Combine(relativeFolder, itm.Name + ".xml")).ToArray();

                        foreach (var itm in Menus.Values.Concat(PopUps.Values))
                        {
                                itm.SerializeXML(folder);
                        }
        
                        using (var writer=new FileStream(Path.Combine(folder, @"MenuManager.xml"),FileMode.Create,FileAccess.Write))
                        {
                                var xs = new XmlSerializer(GetType());
                                MoveCoefficient *= 2; // Load halves it again
                                // The finally block restores the halved value even when
                                // serialization throws.
                                try { xs.Serialize(writer, this); }
                                finally { MoveCoefficient /= 2; }
                        }
		}
		
		/// <summary>
		/// ActivePopUp is kept, so PopUpHidden handlers receive the name of the popup just hidden.
		/// </summary>
		public void HidePopup()
		{
                        bool wasDisplayed = DisplayPopUp;
                        DisplayPopUp = false;
                        if (wasDisplayed && PopUpHidden != null)
                        {
                            PopUpHidden(ActivePopUp);
                        }
		}
		
		/// <summary>
		/// The name is not checked; Update and Draw ignore a popup name missing from PopUps, so the
		/// menu below keeps running.
		/// </summary>
		public void ShowPopup(string popupName)
		{
			
                        this.ActivePopUp = popupName;
                        this.DisplayPopUp = true;
		}
		/// <summary>
		/// Reuses the message box items captured in LoadContent; the warning flag shows one icon
		/// and hides the other, and the dismiss button is shown.
		/// </summary>
		public void ShowMessageBox(string text, bool warning) {
                        this.messageBoxButton.Visible = true;
                        this.messageBoxLabel.Text = text;
                        messageBoxInfo.Visible = !warning;
                        messageBoxWarning.Visible = warning;
                        this.ShowPopup(@"MessageBox");
		}
		/// <summary>
		/// The button is hidden after the box is shown, so the user has no button to close it and
		/// it stays up until code calls HidePopup.
		/// </summary>
		public void ShowModalMessageBox(string text, bool warning) {
                        this.ShowMessageBox(text, warning);
                        this.messageBoxButton.Visible = false;
		}
	}
}
