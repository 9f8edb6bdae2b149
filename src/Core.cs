/*
 * Runs the game as a state machine over Screen. Update and Draw each switch on the current screen,
 * and LoadGame, OpenMenu, StartLevel, UpdateLevel and the title and result taps move between
 * screens. The loading image is drawn first, and Update calls LoadGame only after Draw has shown
 * it twice. A running level reports score and endings through events that set lastPlayerState. The
 * next UpdateLevel sees that state and switches to the result screen. Rectangles in reference
 * coordinates go through Scale for both drawing and hit testing, so each button's image and its
 * tap area match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Views;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Newtonsoft.Json;

namespace Calleza
{
    /// <summary>
    /// The game: the loading and title screens, the level menu, the levels with their pause and
    /// sound icons, the result screens, and the progress saved on the device. Positions are in the
    /// 1920x1080 reference layout and scaled to the screen.
    /// </summary>
    public class Core : Game
    {
        #region Private Member Variables

        /// <summary>
        /// Each value has its own branch in both the Update switch and the Draw switch. Loading is
        /// the initial value and is left only through LoadGame.
        /// </summary>
        internal enum Screen
        {
            Loading,
            Title,
            Menu,
            Level,
            Result
        }

        /// <summary>
        /// These are the divisors for ScaleX and ScaleY. On a 2400x1080 display, ScaleX is
        /// 2400/1920 = 1.25 and ScaleY is 1.
        /// </summary>
        private const float ReferenceWidth = 1920f;
        private const float ReferenceHeight = 1080f;
        private const string LevelFont = "LevelFont";
        private const string SaveFile = "GameData.json";
        /// <summary>
        /// These icon boxes are in reference coordinates and are scaled on every use, both when
        /// drawn and when tapped.
        /// </summary>
        private static readonly Rectangle PauseIconBounds = new Rectangle(1680, 30, 90, 90);
        private static readonly Rectangle SoundIconBounds = new Rectangle(1800, 30, 90, 90);

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private Settings settings;
        private Rectangle playBounds;
        private Rectangle exitBounds;
        /// <summary>
        /// This is set by LoadGame, OpenMenu, StartLevel and UpdateLevel.
        /// </summary>
        internal Screen screen = Screen.Loading;
        /// <summary>
        /// Draw increments this only while the loading screen is shown.
        /// </summary>
        private int loadingDraws;
        private Sound sound;
        /// <summary>
        /// It is toggled only by the sound icon. StartLevel does not reset it, so the choice
        /// carries over between levels.
        /// </summary>
        private bool soundOn = true;
        private Menu menu;
        internal Level level;
        /// <summary>
        /// The number is 1-based, as the menu passes it. StartLevel indexes the level list with
        /// number - 1.
        /// </summary>
        internal int levelNumber;
        internal int levelScore;
        private bool paused;
        /// <summary>
        /// It is None while a level runs. The end handlers set it once, and any other value makes
        /// UpdateLevel leave the level.
        /// </summary>
        internal LastPlayerState lastPlayerState;

        private Texture2D loadingScreen;
        private Texture2D gameScreen;
        private Texture2D levelScreen;
        private Texture2D levelFailedScreen;
        private Texture2D gameEndImage;
        private Texture2D playButton;
        private Texture2D exitButton;
        private Texture2D retryButton;
        private Texture2D finishImage;
        private Texture2D pauseIcon;
        private Texture2D playIcon;
        private Texture2D soundIcon;
        private Texture2D soundOffIcon;

        #endregion
        #region Public Member Variables

        /// <summary>
        /// These are zero until LoadContent sets them, so Scale returns empty rectangles before
        /// that point.
        /// </summary>
        public static float ScaleX { get; set; }
        public static float ScaleY { get; set; }
        public static float DeviceX { get; set; }
        public static float DeviceY { get; set; }

        public SpriteFont levelDrawFont { get; set; }
        /// <summary>
        /// Filled by LoadGame. In this class only its Count is read, to decide which finished level
        /// was the last.
        /// </summary>
        public List<LevelParams> Levels { get; set; }

        #endregion
        #region Constructors & Functions

        /// <summary>
        /// Full screen in landscape, as the activity is: a borderless window the size of the
        /// display, which needs no window manager.
        /// </summary>
        public Core()
        {
            graphics = new GraphicsDeviceManager(this);
            Window.IsBorderless = true;
            // The back buffer takes the display's current size. LoadContent reads it back to
            // derive the scales.
            graphics.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            graphics.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            graphics.SupportedOrientations = DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight;
            Content.RootDirectory = "Content";
            // MonoGame's Android host registers the game's view; DesktopGL does not.
            Services.AddService(typeof(View), new GameView(this));
            // Settings supply the title and result button boxes in reference coordinates, the
            // level JSON name, the asset names and the score positions.
            settings = new AppSettings().GetAppSettings();
            playBounds = new Rectangle(settings.PlayStartX, settings.PlayStartY, settings.PlayWidth, settings.PlayHeight);
            exitBounds = new Rectangle(settings.ExitStartX, settings.ExitStartY, settings.ExitWidth, settings.ExitHeight);
        }

        /// <summary>
        /// The progress saved on this device, or null before the first passed level.
        /// </summary>
        public GameData GetSavedData()
        {
            // A missing file means nothing has been saved yet. The finish handler treats null as
            // empty progress through ??.
            if (!File.Exists(SavePath))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<GameData>(File.ReadAllText(SavePath));
        }

        private static string SavePath
        {
            // The Create option makes sure the base folder exists. The Calleza subfolder is
            // created by the finish handler just before it writes.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Calleza", SaveFile); }
        }

        /// <summary>
        /// Read anew for each level, because a level changes the obstacles it is given.
        /// </summary>
        private GameCreationParams ReadGame()
        {
            // The stream is opened through TitleContainer from the content root, so the JSON name
            // in settings is relative to Content.
            using (Stream stream = TitleContainer.OpenStream(Path.Combine(Content.RootDirectory, settings.LevelJsonName)))
            using (StreamReader reader = new StreamReader(stream))
            {
                return JsonConvert.DeserializeObject<GameCreationParams>(reader.ReadToEnd());
            }
        }

        protected override void Initialize()
        {
            // Puts the borderless window at the display's corner so that it covers the whole
            // screen.
            Window.Position = Point.Zero;
            // Only these gesture types are recognised. UpdateLevel hands drags, and taps that miss
            // the icons, to the level.
            TouchPanel.EnabledGestures = GestureType.Tap | GestureType.DoubleTap | GestureType.FreeDrag | GestureType.DragComplete;
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // The scales are derived from the real back buffer once the device exists. A 1280x720
            // buffer gives 0.667 on both axes.
            DeviceX = GraphicsDevice.PresentationParameters.BackBufferWidth;
            DeviceY = GraphicsDevice.PresentationParameters.BackBufferHeight;
            ScaleX = DeviceX / ReferenceWidth;
            ScaleY = DeviceY / ReferenceHeight;
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Only the loading image is loaded here. Everything else waits for LoadGame, which
            // runs after that image has been drawn.
            loadingScreen = Content.Load<Texture2D>(settings.LoadingScreen);
        }

        /// <summary>
        /// Runs once the loading screen is on screen.
        /// </summary>
        private void LoadGame()
        {
            Levels = ReadGame().Levels;
            levelDrawFont = Content.Load<SpriteFont>(LevelFont);
            sound = new Sound(Content);
            gameScreen = Content.Load<Texture2D>(settings.GameScreen);
            levelScreen = Content.Load<Texture2D>(settings.LevelScreen);
            levelFailedScreen = Content.Load<Texture2D>(settings.LevelFailedScreen);
            gameEndImage = Content.Load<Texture2D>(settings.GameEndImage);
            playButton = Content.Load<Texture2D>(settings.PlayButtonImage);
            exitButton = Content.Load<Texture2D>(settings.ExitButtonImage);
            retryButton = Content.Load<Texture2D>(settings.RetryButtonImage);
            finishImage = Content.Load<Texture2D>(settings.FinishImage);
            pauseIcon = Content.Load<Texture2D>(settings.PauseIcon);
            playIcon = Content.Load<Texture2D>(settings.PlayIcon);
            soundIcon = Content.Load<Texture2D>(settings.SoundIcon);
            soundOffIcon = Content.Load<Texture2D>(settings.SoundOffIcon);
            // Music starts before the title appears. In this class it is paused and resumed only
            // by the pause icon.
            sound.PlayGameMusic();
            // Leaving Loading here makes sure LoadGame runs only once.
            screen = Screen.Title;
        }

        /// <summary>
        /// A new menu each time, so that it reads the latest saved data.
        /// </summary>
        internal void OpenMenu()
        {
            // Any earlier menu is replaced. Subscribing StartLevel lets the menu's level choice
            // start a level directly.
            menu = new Menu(Content, this, ScaleX, ScaleY, 0);
            menu.SelectedLevelEvent += StartLevel;
            screen = Screen.Menu;
        }

        /// <summary>
        /// Starts the level with this menu number.
        /// </summary>
        internal void StartLevel(int number)
        {
            // Per-level state is reset so that a retry or the next level starts at zero score,
            // unpaused, with no ending recorded.
            levelNumber = number;
            levelScore = 0;
            paused = false;
            lastPlayerState = LastPlayerState.None;
            // Each start gets fresh parameters from ReadGame. For example, number 3 takes index 2.
            // A number above the level count throws here.
            level = new Level(ReadGame().Levels[number - 1], Content);
            // Score and both endings come back through these events. Reactions are passed straight
            // to the sound effects.
            level.UpdateScoreEvent += Level_UpdateScoreEvent;
            level.ReactionEvent += sound.PlayEffect;
            level.Actor.LevelFailedEvent += Actor_LevelFailedEvent;
            level.Actor.LevelFinishedEvent += Actor_LevelFinishedEvent;
            screen = Screen.Level;
        }

        /// <summary>
        /// Sums the points the level reports. The total is what the result screen shows and what
        /// the finish handler saves.
        /// </summary>
        void Level_UpdateScoreEvent(int points)
        {
            levelScore += points;
        }

        /// <summary>
        /// A fall can raise this on several frames; only the first counts.
        /// </summary>
        void Actor_LevelFailedEvent()
        {
            // This also stops a failure from counting after the level has been finished, because
            // any state other than None blocks it.
            if (lastPlayerState == LastPlayerState.None)
            {
                lastPlayerState = LastPlayerState.Failed;
                sound.PlayEffect(ActorReactions.LevelFailed);
            }
        }

        void Actor_LevelFinishedEvent()
        {
            // This is the same guard as in the failure handler: whichever ending comes first wins,
            // so the save below is written once per level.
            if (lastPlayerState != LastPlayerState.None)
            {
                return;
            }
            // Finishing the last level, for example number 5 of 5, gives GameOver. Earlier levels
            // give Passed.
            lastPlayerState = levelNumber == Levels.Count ? LastPlayerState.GameOver : LastPlayerState.Passed;
            sound.PlayEffect(ActorReactions.LevelEnd);
            // The file is read again so that scores saved for other levels are kept.
            GameData data = GetSavedData() ?? new GameData();
            // This covers saved JSON that has no score map.
            if (data.LevelScores == null)
            {
                data.LevelScores = new Dictionary<int, int>();
            }
            // The new score replaces any earlier score for this level, whether that one was higher
            // or lower.
            data.LevelScores[levelNumber] = levelScore;
            // Replaying an earlier level never lowers the furthest level reached.
            data.MaxPlayedLevelNumber = Math.Max(data.MaxPlayedLevelNumber, levelNumber);
            // The total is recomputed from the per-level map, so scores of 120 and 80 give 200.
            data.Score = data.LevelScores.Values.Sum();
            // Creates the Calleza folder that SavePath points into.
            Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
            File.WriteAllText(SavePath, JsonConvert.SerializeObject(data));
        }

        #endregion
        #region Main Methods

        protected override void Update(GameTime gameTime)
        {
            switch (screen)
            {
                case Screen.Loading:
                    // The first frame can be drawn before the window is on screen.
                    if (loadingDraws >= 2)
                    {
                        // Draw increments loadingDraws, so this call happens on the first update
                        // after the second loading draw.
                        LoadGame();
                    }
                    break;
                case Screen.Title:
                    UpdateTitle();
                    break;
                case Screen.Menu:
                    menu.Update();
                    break;
                case Screen.Level:
                    UpdateLevel();
                    break;
                case Screen.Result:
                    UpdateResult();
                    break;
            }
            base.Update(gameTime);
        }

        private void UpdateTitle()
        {
            Vector2 tap;
            // Only one gesture is read per frame. A drag or any other gesture that is not a tap is
            // used up and ignored.
            if (ReadTap(out tap))
            {
                // Play is tested before Exit, against the same scaled boxes that Draw uses for the
                // buttons.
                if (Scale(playBounds).Contains(tap))
                {
                    OpenMenu();
                }
                else if (Scale(exitBounds).Contains(tap))
                {
                    Exit();
                }
            }
        }

        /// <summary>
        /// The actor ends the level while it is drawn, so the level is left here, on the next
        /// update.
        /// </summary>
        private void UpdateLevel()
        {
            // This is checked before any gestures are read, so input that arrives after the ending
            // never reaches the level.
            if (lastPlayerState != LastPlayerState.None)
            {
                // The level's content is unloaded once. The level stays in the field but is not
                // drawn on the result screen.
                level.UnloadContent();
                screen = Screen.Result;
                return;
            }
            // All pending gestures are drained in one update, unlike the title and result screens,
            // which read one at a time.
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                bool tap = gesture.GestureType == GestureType.Tap || gesture.GestureType == GestureType.DoubleTap;
                // Icon taps are handled here and never reach the level.
                if (tap && Scale(PauseIconBounds).Contains(gesture.Position))
                {
                    paused = !paused;
                    if (paused)
                    {
                        // The actor is stopped and the sound paused together, and both are resumed
                        // by the next tap on the same icon.
                        level.Actor.PutOnStand();
                        sound.Pause();
                    }
                    else
                    {
                        level.Actor.StartRun();
                        sound.Resume();
                    }
                }
                else if (tap && Scale(SoundIconBounds).Contains(gesture.Position))
                {
                    soundOn = !soundOn;
                    sound.SetSoundState(soundOn);
                }
                else
                {
                    // Every other gesture goes to the level by type only, including while paused;
                    // the position is not passed on.
                    level.Update(gesture.GestureType);
                }
            }
        }

        /// <summary>
        /// Play retries a failed level or starts the next one; Exit goes back to the menu.
        /// </summary>
        private void UpdateResult()
        {
            Vector2 tap;
            if (ReadTap(out tap))
            {
                // GameOver has no Play action, which matches DrawResult drawing no Play button
                // then. Failed retries the same number, while Passed moves on, for example from 2
                // to 3.
                if (lastPlayerState != LastPlayerState.GameOver && Scale(playBounds).Contains(tap))
                {
                    StartLevel(lastPlayerState == LastPlayerState.Failed ? levelNumber : levelNumber + 1);
                }
                else if (Scale(exitBounds).Contains(tap))
                {
                    // Exit leads to a new menu rather than back to the title.
                    OpenMenu();
                }
            }
        }

        /// <summary>
        /// Reads at most one gesture, as the menu does; true when it is a tap or a double tap.
        /// </summary>
        private static bool ReadTap(out Vector2 position)
        {
            // The position stays zero when no gesture is waiting.
            position = Vector2.Zero;
            if (!TouchPanel.IsGestureAvailable)
            {
                return false;
            }
            GestureSample gesture = TouchPanel.ReadGesture();
            position = gesture.Position;
            return gesture.GestureType == GestureType.Tap || gesture.GestureType == GestureType.DoubleTap;
        }

        private static Rectangle Scale(Rectangle reference)
        {
            // Each component is multiplied and then truncated. At scales 1.25 and 1, (1680, 30,
            // 90, 90) becomes (2100, 30, 112, 90).
            return new Rectangle((int)(reference.X * ScaleX), (int)(reference.Y * ScaleY), (int)(reference.Width * ScaleX), (int)(reference.Height * ScaleY));
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            Rectangle fullScreen = new Rectangle(0, 0, (int)DeviceX, (int)DeviceY);
            switch (screen)
            {
                case Screen.Loading:
                    spriteBatch.Begin();
                    spriteBatch.Draw(loadingScreen, fullScreen, Color.White);
                    spriteBatch.End();
                    // Counted only after the loading image has actually been drawn, because Update
                    // waits on this count.
                    loadingDraws++;
                    break;
                case Screen.Title:
                    spriteBatch.Begin();
                    spriteBatch.Draw(gameScreen, fullScreen, Color.White);
                    spriteBatch.Draw(playButton, Scale(playBounds), Color.White);
                    spriteBatch.Draw(exitButton, Scale(exitBounds), Color.White);
                    spriteBatch.End();
                    break;
                case Screen.Menu:
                    menu.Draw(spriteBatch);
                    break;
                case Screen.Level:
                    spriteBatch.Begin();
                    spriteBatch.Draw(level.BackGround, fullScreen, Color.White);
                    level.Draw(spriteBatch);
                    // The finish line is a strip 20 reference units wide at the level's end x. It
                    // is scaled horizontally and spans the full screen height.
                    spriteBatch.Draw(finishImage, new Rectangle((int)(level.lParams.EndLevelX * ScaleX), 0, (int)(20 * ScaleX), (int)DeviceY), Color.White);
                    // The icon shows play while paused and pause while running, so it shows what a
                    // tap will do.
                    spriteBatch.Draw(paused ? playIcon : pauseIcon, Scale(PauseIconBounds), Color.White);
                    spriteBatch.Draw(soundOn ? soundIcon : soundOffIcon, Scale(SoundIconBounds), Color.White);
                    spriteBatch.End();
                    break;
                case Screen.Result:
                    DrawResult();
                    break;
            }
            base.Draw(gameTime);
        }

        private void DrawResult()
        {
            bool failed = lastPlayerState == LastPlayerState.Failed;
            // Passed uses levelScreen, and GameOver falls through to gameEndImage.
            Texture2D background = failed ? levelFailedScreen : lastPlayerState == LastPlayerState.Passed ? levelScreen : gameEndImage;
            // Score positions are multiplied by the device size rather than by Scale. A setting of
            // 0.5 on a 1920-wide screen puts the score at x 960.
            Vector2 scorePosition = failed ? new Vector2(settings.FailureLevelTextPosX * DeviceX, settings.FailureLevelTextPosY * DeviceY) : new Vector2(settings.SuccessLevelTextPosX * DeviceX, settings.SuccessLevelTextPosY * DeviceY);
            spriteBatch.Begin();
            spriteBatch.Draw(background, new Rectangle(0, 0, (int)DeviceX, (int)DeviceY), Color.White);
            spriteBatch.DrawString(levelDrawFont, levelScore.ToString(), scorePosition, Color.White);
            if (lastPlayerState != LastPlayerState.GameOver)
            {
                // Failed shows retry and Passed shows play in the same box. Both lead to the Play
                // branch of UpdateResult.
                spriteBatch.Draw(failed ? retryButton : playButton, Scale(playBounds), Color.White);
            }
            spriteBatch.Draw(exitButton, Scale(exitBounds), Color.White);
            spriteBatch.End();
        }

        #endregion
    }
}
