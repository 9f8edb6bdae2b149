/*
 * Starts one game for all tests in the Game collection and lets tests drive it from their own
 * threads. The constructor points XDG_DATA_HOME at a new temp folder, under which SavePath is
 * built, then launches the activity on a background thread. LaunchedCalleza catches the content
 * view, takes Core from it and adds a Pump component. Run enqueues an action that Pump executes in
 * its Update on the game thread, completing a task the test thread waits on. Until and Frames wait
 * frame by frame on top of Run, and Touch feeds raw touch events into TouchPanel through
 * reflection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Newtonsoft.Json;
using Xunit;

namespace Calleza.Tests
{
    /// <summary>
    /// xUnit gives every class marked Collection("Game") the same GameFixture and does not run
    /// those classes in parallel, so only one of them drives the game at a time.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// The one game of the test run, started as the launcher starts it, on a thread of its own;
    /// tests run their code on that thread between two of its frames.
    /// </summary>
    public sealed class GameFixture
    {
        /// <summary>
        /// The non-public static TouchPanel.AddEvent(int, TouchLocationState, Vector2), invoked to
        /// inject touches the way the platform would.
        /// </summary>
        private static readonly MethodInfo addEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null);
        /// <summary>
        /// The static list of sound effect instances now playing, read by PlayingEffects.
        /// </summary>
        private static readonly FieldInfo playingEffects = typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool").GetField("_playingInstances", BindingFlags.Static | BindingFlags.NonPublic);
        /// <summary>
        /// Actions waiting for the game thread; Run fills it from test threads and Pump empties it.
        /// </summary>
        private readonly ConcurrentQueue<Action> work = new ConcurrentQueue<Action>();
        /// <summary>
        /// Set once SetContentView has filled Core and Layout and added Pump; the constructor waits
        /// on it.
        /// </summary>
        private readonly ManualResetEventSlim attached = new ManualResetEventSlim();
        /// <summary>
        /// Every Touch takes a new id, so a gesture's press, moves and release share an id that no
        /// earlier gesture used.
        /// </summary>
        private int touchId = 1000;

        public Core Core { get; private set; }
        public FrameLayout Layout { get; private set; }
        internal Core.Screen StartScreen { get; private set; }
        public SpriteBatch Batch { get; private set; }
        public string SavePath { get; private set; }

        public GameFixture()
        {
            // A new folder per fixture, so the run starts with no save file.
            string dataHome = Path.Combine(Path.GetTempPath(), "calleza-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            SavePath = Path.Combine(dataHome, "Calleza", "GameData.json");
            // A background thread does not keep the test process alive after the tests end.
            Thread game = new Thread(() => new LaunchedCalleza(this).PerformCreate(null));
            game.IsBackground = true;
            game.Start();
            // Run only works once Pump is attached, which this wait ensures before Until is
            // called.
            Assert.True(attached.Wait(TimeSpan.FromSeconds(60)), "the activity showed no game view");
            Until(() => Core.screen == Core.Screen.Title);
            // Created through Run so it is made on the game thread, which uses the GraphicsDevice.
            Batch = Run(() => new SpriteBatch(Core.GraphicsDevice));
        }

        private class LaunchedCalleza : Calleza
        {
            private readonly GameFixture fixture;

            public LaunchedCalleza(GameFixture fixture)
            {
                this.fixture = fixture;
            }

            public override void SetContentView(View view)
            {
                // The base call runs first so the view passed in is already shown when its parts
                // are read.
                base.SetContentView(view);
                fixture.Layout = (FrameLayout)view;
                fixture.Core = (Core)((GameView)fixture.Layout.GetChildAt(0)).Game;
                fixture.StartScreen = fixture.Core.screen;
                // As a component of the game, Pump has its Update called each frame.
                fixture.Core.Components.Add(new Pump(fixture.Core, fixture.work));
                // Set last, so the waiting constructor sees every field filled.
                fixture.attached.Set();
            }
        }

        private class Pump : GameComponent
        {
            private readonly ConcurrentQueue<Action> work;

            public Pump(Game game, ConcurrentQueue<Action> work)
                : base(game)
            {
                this.work = work;
            }

            public override void Update(GameTime gameTime)
            {
                Action action;
                // Empties the whole queue in one Update, so actions queued together run in the
                // same frame, in order.
                while (work.TryDequeue(out action))
                {
                    action();
                }
            }
        }

        public T Run<T>(Func<T> action)
        {
            // Keeps any continuation of the task from running inline inside Pump's Update on the
            // game thread.
            TaskCompletionSource<T> done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            work.Enqueue(() =>
            {
                try
                {
                    done.SetResult(action());
                }
                catch (Exception e)
                {
                    // Failed asserts inside the action end up on the task and surface on the test
                    // thread, not in the game loop.
                    done.SetException(e);
                }
            });
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(60)), "the game did not run the action");
            // GetResult rethrows the action's own exception rather than an AggregateException.
            return done.Task.GetAwaiter().GetResult();
        }

        public void Run(Action action)
        {
            Run(() =>
            {
                action();
                return true;
            });
        }

        /// <summary>
        /// Runs the action on the game's thread as on a screen of another shape.
        /// </summary>
        public T AtScale<T>(float scaleX, float scaleY, Func<T> action)
        {
            return Run(() =>
            {
                // ScaleX and ScaleY are static; the swap, the action and the restore all run
                // inside one queued action, and finally restores the old scale even if the action
                // throws.
                float oldX = Core.ScaleX, oldY = Core.ScaleY;
                Core.ScaleX = scaleX;
                Core.ScaleY = scaleY;
                try
                {
                    return action();
                }
                finally
                {
                    Core.ScaleX = oldX;
                    Core.ScaleY = oldY;
                }
            });
        }

        /// <summary>
        /// Checks once a frame until the condition holds.
        /// </summary>
        public void Until(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // Each check is a Run, so each pass waits for an Update; the timeout is tested only
            // after a false result.
            while (!Run(condition))
            {
                Assert.True(DateTime.Now < end, "timed out");
            }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Returning from an empty action means the game has reached another Update.
                Run(() => true);
            }
        }

        /// <summary>
        /// A finger's press and release, or its press, moves and release, as the touch screen
        /// hands them to TouchPanel.
        /// </summary>
        public void Touch(params Vector2[] path)
        {
            int id = touchId++;
            // Press at the first point, Moved for each later point, Released at the last; one
            // point makes a tap, and an empty path throws.
            addEvent.Invoke(null, new object[] { id, TouchLocationState.Pressed, path[0] });
            for (int i = 1; i < path.Length; i++)
            {
                addEvent.Invoke(null, new object[] { id, TouchLocationState.Moved, path[i] });
            }
            addEvent.Invoke(null, new object[] { id, TouchLocationState.Released, path[path.Length - 1] });
        }

        /// <summary>
        /// A tap at a point of the 1920x1080 reference layout.
        /// </summary>
        public void Tap(float x, float y)
        {
            // Reference coordinates times the static scale: with ScaleX 0.5 a tap at x 1840 lands
            // at pixel 920.
            Touch(new Vector2(x * Core.ScaleX, y * Core.ScaleY));
        }

        public int PlayingEffects()
        {
            return ((List<SoundEffectInstance>)playingEffects.GetValue(null)).Count;
        }

        public void ClearSave()
        {
            if (File.Exists(SavePath))
            {
                File.Delete(SavePath);
            }
        }

        public void Save(GameData data)
        {
            // The Calleza folder under the new data folder may not exist yet.
            Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
            File.WriteAllText(SavePath, JsonConvert.SerializeObject(data));
        }

        public static LevelParams ReadLevel(int number)
        {
            // Parses the file on each call, so callers get their own LevelParams to change;
            // numbers are 1-based, so 1 gives Levels[0].
            string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Content", "Calleza.json"));
            return JsonConvert.DeserializeObject<GameCreationParams>(json).Levels[number - 1];
        }

        /// <summary>
        /// Draws a frame of the level, which is when its actor and obstacles move.
        /// </summary>
        internal void Draw(Level level)
        {
            Drawing(() => level.Draw(Batch));
        }

        public void Drawing(Action draw)
        {
            // Every draw is bracketed by Begin and End; finally ends the batch even if draw
            // throws, so the next Begin does not fail.
            Batch.Begin();
            try
            {
                draw();
            }
            finally
            {
                Batch.End();
            }
        }
    }
}
