/*
 * Tests of the game as launched, driven through the shared GameFixture. Each test queues its steps
 * onto the game thread with Run, taps at points of the reference layout, and waits frame by frame
 * with Until or Frames for the screen or state it expects. They cover the launch layout, the title
 * buttons, levels loaded from the level file, the result screen after a failed, passed or last
 * level, and the pause and sound icons. All tests share one Core, so a test that swaps its level
 * list or adds an Exiting handler puts it back before returning.
 */
using System;
using System.IO;
using System.Linq;
using Android.Gms.Ads;
using Android.Views;
using Android.Widget;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Newtonsoft.Json;
using Xunit;

namespace Calleza.Tests
{
    [Collection("Game")]
    public class CoreTests
    {
        private readonly GameFixture game;
        private readonly Core core;
        /// <summary>
        /// Supplies the banner id and the corners of the Play and Exit buttons; taps add 10 to a
        /// corner so they land inside the button.
        /// </summary>
        private readonly Settings settings = new AppSettings().GetAppSettings();

        public CoreTests(GameFixture game)
        {
            this.game = game;
            core = game.Core;
        }

        [Fact]
        public void LaunchShowsGameViewWithBannerLayoutAtBottomAndRunsCore()
        {
            // The content view holds exactly two children, the game view first and the banner
            // layout second, and the index casts below rely on that order.
            Assert.Equal(2, game.Layout.ChildCount);
            Assert.Same(core, ((GameView)game.Layout.GetChildAt(0)).Game);
            LinearLayout bannerLayout = (LinearLayout)game.Layout.GetChildAt(1);
            Assert.Equal(Orientation.Vertical, bannerLayout.Orientation);
            Assert.Equal(GravityFlags.Bottom | GravityFlags.Center, bannerLayout.Gravity);
            AdView banner = (AdView)bannerLayout.GetChildAt(0);
            Assert.Equal(settings.BannerId, banner.AdUnitId);
            Assert.NotNull(banner.Request);
            // StartScreen was read in SetContentView as the view was set, so the game starts on
            // Loading; the next assertion shows it has since moved on.
            Assert.Equal(Core.Screen.Loading, game.StartScreen);
            Assert.NotEqual(Core.Screen.Loading, game.Run(() => core.screen));
        }

        [Fact]
        public void TitlePlayOpensMenuExitEndsGameAndOtherTapsDoNothing()
        {
            bool exiting = false;
            // Cancelling the exit records that Exit was requested while keeping the shared game
            // alive for later tests.
            EventHandler<ExitingEventArgs> keepRunning = (sender, args) =>
            {
                exiting = true;
                args.Cancel = true;
            };
            game.Run(() =>
            {
                core.screen = Core.Screen.Title;
                core.Exiting += keepRunning;
                // A tap away from both buttons, which must leave the screen on Title three frames
                // later.
                game.Tap(960, 300);
            });
            game.Frames(3);
            Assert.Equal(Core.Screen.Title, game.Run(() => core.screen));

            game.Run(() => game.Tap(settings.ExitStartX + 10, settings.ExitStartY + 10));
            game.Until(() => exiting);
            // Removed so the shared Core stops cancelling exits once this test ends.
            game.Run(() => core.Exiting -= keepRunning);

            game.Run(() => game.Tap(settings.PlayStartX + 10, settings.PlayStartY + 10));
            game.Until(() => core.screen == Core.Screen.Menu);
        }

        [Fact]
        public void LevelsComeFromTheLevelFile()
        {
            // Compares the level file in the output Content folder with what Core loaded, so the
            // file must be copied there.
            string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Content", settings.LevelJsonName));
            GameCreationParams file = JsonConvert.DeserializeObject<GameCreationParams>(json);
            Assert.Equal(file.Levels.Select(l => l.LevelNumber), core.Levels.Select(l => l.LevelNumber));
            // StartLevel takes a 1-based number, so level 2 matches Levels[1] of the file.
            game.Run(() => core.StartLevel(2));
            Assert.Equal(file.Levels[1].EndLevelX, game.Run(() => core.level.lParams.EndLevelX));
        }

        /// <summary>
        /// Starts the run and taps once the actor nears the first gap, which clears it on every
        /// level 1 layout.
        /// </summary>
        private void PlayLevelOne(bool jump)
        {
            game.Run(() =>
            {
                core.StartLevel(1);
                // The first tap starts the run.
                game.Tap(900, 500);
            });
            if (jump)
            {
                // Until checks once a frame, so the jump tap comes on the first frame the actor is
                // past 600 reference units.
                game.Until(() => core.level.Actor.PlayerParams.PosX >= 600 * Core.ScaleX);
                game.Run(() => game.Tap(900, 400));
            }
            game.Until(() => core.screen == Core.Screen.Result);
        }

        [Fact]
        public void FailedLevelShowsRetryWhichStartsItAnew()
        {
            // Without the jump the actor falls into the first gap, so the result is Failed.
            PlayLevelOne(false);
            Assert.Equal(LastPlayerState.Failed, game.Run(() => core.lastPlayerState));
            Level failed = game.Run(() => core.level);

            // After a failure the Play button retries the same level.
            game.Run(() => game.Tap(settings.PlayStartX + 10, settings.PlayStartY + 10));
            game.Until(() => core.screen == Core.Screen.Level);
            // Retry builds a new Level rather than reusing the failed one, with the score at zero
            // and every obstacle visible again.
            Assert.NotSame(failed, game.Run(() => core.level));
            Assert.Equal(1, game.Run(() => core.levelNumber));
            Assert.Equal(0, game.Run(() => core.levelScore));
            Assert.True(game.Run(() => core.level.lParams.Obstacles.All(o => o.Visible)));
        }

        [Fact]
        public void PassedLevelIsSavedUnlocksTheNextAndPlayStartsIt()
        {
            // Clearing the save first means the stored scores and maximum level come only from
            // this run.
            game.ClearSave();
            PlayLevelOne(true);
            Assert.Equal(LastPlayerState.Passed, game.Run(() => core.lastPlayerState));
            GameData saved = core.GetSavedData();
            // LevelScores is keyed by level number, so key 1 is level 1.
            Assert.Equal(10, saved.LevelScores[1]);
            Assert.Equal(1, saved.MaxPlayedLevelNumber);
            Assert.Equal(10, saved.Score);

            int selected = 0;
            game.Run(() =>
            {
                // The Menu is drawn once before the tap because its hit areas come from the last
                // draw; (600, 300) lies on the second slot, which the pass unlocked.
                Menu menu = new Menu(core.Content, core, Core.ScaleX, Core.ScaleY, 0);
                menu.SelectedLevelEvent += level => selected = level;
                menu.Draw(game.Batch);
                game.Tap(600, 300);
                menu.Update();
            });
            Assert.Equal(2, selected);

            // After a pass, Play starts the next level.
            game.Run(() => game.Tap(settings.PlayStartX + 10, settings.PlayStartY + 10));
            game.Until(() => core.screen == Core.Screen.Level);
            Assert.Equal(2, game.Run(() => core.levelNumber));
        }

        [Fact]
        public void PassingTheLastLevelEndsTheGame()
        {
            var levels = core.Levels;
            try
            {
                // Cutting the list to one level makes level 1 the last, so passing it gives
                // GameOver; the finally restores the full list.
                game.Run(() => core.Levels = levels.Take(1).ToList());
                PlayLevelOne(true);
                Assert.Equal(LastPlayerState.GameOver, game.Run(() => core.lastPlayerState));
                // On GameOver, Play leaves the screen on Result, and only Exit leads on, to the
                // Menu.
                game.Run(() => game.Tap(settings.PlayStartX + 10, settings.PlayStartY + 10));
                game.Frames(3);
                Assert.Equal(Core.Screen.Result, game.Run(() => core.screen));
                game.Run(() => game.Tap(settings.ExitStartX + 10, settings.ExitStartY + 10));
                game.Until(() => core.screen == Core.Screen.Menu);
            }
            finally
            {
                game.Run(() => core.Levels = levels);
            }
        }

        [Fact]
        public void PauseIconStandsTheActorAndPausesMusicUntilPlay()
        {
            game.Run(() =>
            {
                core.StartLevel(1);
                game.Tap(900, 500);
            });
            game.Frames(3);
            // (1700, 60) is the pause icon; the same point tapped again resumes.
            game.Run(() => game.Tap(1700, 60));
            game.Frames(3);
            // Sampled three frames after the pause tap; five more frames must leave the actor
            // where it is.
            int x = game.Run(() => core.level.Actor.PlayerParams.PosX);
            game.Frames(5);
            Assert.Equal(x, game.Run(() => core.level.Actor.PlayerParams.PosX));
            // MediaPlayer is static, so its state can be read off the game thread.
            Assert.Equal(MediaState.Paused, MediaPlayer.State);

            game.Run(() => game.Tap(1700, 60));
            game.Frames(5);
            Assert.True(game.Run(() => core.level.Actor.PlayerParams.PosX) > x);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }

        [Fact]
        public void SoundIconSwitchesMusicOffAndOn()
        {
            game.Run(() => core.StartLevel(1));
            // (1840, 60) is the sound icon: the first tap pauses the music and the second plays it
            // again.
            game.Run(() => game.Tap(1840, 60));
            game.Frames(3);
            Assert.Equal(MediaState.Paused, MediaPlayer.State);
            game.Run(() => game.Tap(1840, 60));
            game.Frames(3);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }
    }
}
