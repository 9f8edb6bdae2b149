using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Calleza.Tests
{
    [Collection("Game")]
    public class MenuTests
    {
        private const float SlotY = 350;
        private readonly GameFixture game;
        private readonly Core core;

        public MenuTests(GameFixture game)
        {
            this.game = game;
            core = game.Core;
        }

        private void SavePassed(int levels)
        {
            game.Save(new GameData { LevelScores = Enumerable.Range(1, levels).ToDictionary(n => n, n => 10), MaxPlayedLevelNumber = levels });
        }

        private static float Slot(int slot)
        {
            return 285 + 275 * (slot - 1) + 125;
        }

        [Fact]
        public void TapOnUnlockedLevelStartsItAndLockedLevelIsIgnored()
        {
            SavePassed(2);
            game.Run(() => core.OpenMenu());
            game.Frames(2);
            game.Run(() => game.Tap(Slot(4), SlotY));
            game.Frames(3);
            Assert.Equal(Core.Screen.Menu, game.Run(() => core.screen));

            game.Run(() => game.Tap(Slot(3), SlotY));
            game.Until(() => core.screen == Core.Screen.Level);
            Assert.Equal(3, game.Run(() => core.levelNumber));
        }

        /// <summary>
        /// Each tap is drawn first, as on screen, because the arrows act on what was last drawn.
        /// </summary>
        private List<int> Taps(params float[] xs)
        {
            return game.Run(() =>
            {
                List<int> selected = new List<int>();
                Menu menu = new Menu(core.Content, core, Core.ScaleX, Core.ScaleY, 0);
                menu.SelectedLevelEvent += selected.Add;
                foreach (float x in xs)
                {
                    menu.Draw(game.Batch);
                    game.Tap(x, x < 285 || x > 1635 ? 330 : SlotY);
                    menu.Update();
                }
                return selected;
            });
        }

        [Fact]
        public void WithoutSavedDataOnlyLevelOneIsUnlocked()
        {
            game.ClearSave();
            Assert.Equal(new[] { 1 }, Taps(Slot(2), Slot(1), 1780, Slot(1)));
        }

        [Fact]
        public void OpensOnThePageOfTheNextLevelAndArrowsTurnOnlyToExistingPages()
        {
            SavePassed(5);
            // Page 2 holds level 6 alone: no forward arrow; back turns to page 1, where a second
            // back does nothing; forward returns to page 2.
            Assert.Equal(new[] { 6, 6, 1, 6 }, Taps(Slot(1), 1780, Slot(1), 135, 135, Slot(1), 1780, Slot(2), Slot(1)));
            // With every level passed, the empty slots after the last level are ignored.
            SavePassed(6);
            Assert.Equal(new[] { 6 }, Taps(Slot(2), Slot(5), Slot(1)));
        }
    }
}
