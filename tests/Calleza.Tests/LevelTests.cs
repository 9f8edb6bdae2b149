/*
 * Tests of Level, Actor and GameReactiveAssets built straight from level parameters, without
 * Core's screens. Each test runs on the game thread through Run and builds a Level either from
 * level 1 of the file or from Flat, one platform across the screen with chosen obstacles. It then
 * moves the level forward by drawing frames with the fixture's batch, since drawing is when the
 * actor and obstacles move. Gestures are passed to Level.Update as GestureType values rather than
 * as touches. Positions are given in 1920x1080 reference units and multiplied by Core.ScaleX or
 * ScaleY before being compared with pixel values; two tests change that scale with AtScale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace Calleza.Tests
{
    [Collection("Game")]
    public class LevelTests
    {
        private readonly GameFixture game;
        private readonly Core core;

        public LevelTests(GameFixture game)
        {
            this.game = game;
            core = game.Core;
        }

        /// <summary>
        /// Level 1's actor on one platform across the screen, with the given obstacles.
        /// </summary>
        private static LevelParams Flat(params Obstacle[] obstacles)
        {
            // Keeps level 1's actor and its other settings and replaces only platforms and
            // obstacles; ReadLevel parses afresh, so the change reaches no other test.
            LevelParams level = GameFixture.ReadLevel(1);
            // The platform top is at 800 and the actor stands 100 above it, as the jump test
            // checks.
            level.Platforms = new List<PlatformParams> { new PlatformParams { StartX = 0, StartY = 800, Width = 1920, Height = 280, Image = "Platform" } };
            level.Obstacles = obstacles.ToList();
            return level;
        }

        private static Obstacle Still(ObstacleBehavior behavior, int x, int y = 720)
        {
            // A 60x60 box at y 720 spans 720 to 780, inside the 100 units above the platform where
            // the actor stands; Points 10 is the score the scoring test expects.
            return new Obstacle { Behavior = behavior, StartX = x, StartY = y, Width = 60, Height = 60, Points = 10, Visible = true, Images = new List<string> { "Star" }, InitialLeftDirection = true, MaxVirticleDisplacement = 40, FrameRefreshRate = 10, Speed = 2 };
        }

        /// <summary>
        /// Starts the level with a tap and draws it until it ends or the frames run out; taps
        /// again once the actor passes tapAtX (reference units).
        /// </summary>
        private string Play(Level level, int frames, int tapAtX = int.MaxValue)
        {
            string result = null;
            // The ?? keeps the first outcome, so a later event cannot overwrite it.
            level.Actor.LevelFinishedEvent += () => result = result ?? "finished";
            level.Actor.LevelFailedEvent += () => result = result ?? "failed";
            // The first tap starts the actor running.
            level.Update(GestureType.Tap);
            for (int frame = 0; frame < frames && result == null; frame++)
            {
                // tapAtX is in reference units and is scaled before the comparison; setting it to
                // MaxValue makes the tap happen once, and the default means no second tap.
                if (level.Actor.PlayerParams.PosX >= tapAtX * Core.ScaleX)
                {
                    level.Update(GestureType.Tap);
                    tapAtX = int.MaxValue;
                }
                game.Draw(level);
            }
            // Null when neither event fired within the frames.
            return result;
        }

        [Fact]
        public void LevelOneIsFinishedByTappingAtTheGapAndFailedWithout()
        {
            // Tapping at 600 clears the gap; without it the actor falls in.
            Assert.Equal("finished", game.Run(() => Play(new Level(GameFixture.ReadLevel(1), core.Content), 1000, 600)));
            Assert.Equal("failed", game.Run(() => Play(new Level(GameFixture.ReadLevel(1), core.Content), 1000)));
            // Running off the last platform before the end X falls out of the level.
            LevelParams shortLast = GameFixture.ReadLevel(1);
            // Cutting the second platform to 300 wide leaves a drop before the end X.
            shortLast.Platforms[1].Width = 300;
            Assert.Equal("failed", game.Run(() => Play(new Level(shortLast, core.Content), 1000, 600)));
        }

        [Fact]
        public void ActorStandsOnThePlatformAndJumpsTapScopeFramesOrTwiceThatForADrag()
        {
            // Runs the same jump for a tap and for a drag and returns the peak rise of each.
            int[] rises = game.Run(() => new[] { GestureType.Tap, GestureType.DragComplete }.Select(gesture =>
            {
                Level level = new Level(Flat(), core.Content);
                int ground = level.Actor.PlayerParams.PosY;
                // Platform top and offset are scaled and truncated apart: at ScaleY 0.5, 400 − 50
                // = 350.
                Assert.Equal((int)(800 * Core.ScaleY) - (int)(Core.ScaleY * 100), ground);
                level.Update(GestureType.Tap);
                game.Draw(level);
                level.Update(gesture);
                // This Tap comes while the actor is already rising, and the measured rise must
                // still match the first gesture alone.
                level.Update(GestureType.Tap);
                int top = ground;
                for (int frame = 0; frame < 200; frame++)
                {
                    game.Draw(level);
                    top = Math.Min(top, level.Actor.PlayerParams.PosY);
                }
                // After 200 frames the actor must be back on the ground, so the jump has ended.
                Assert.Equal(ground, level.Actor.PlayerParams.PosY);
                return ground - top;
            }).ToArray());
            ActorParams actor = GameFixture.ReadLevel(1).ActorParams;
            // Each rising frame moves the actor by this scaled and truncated step: with
            // VerticalSpeed 10 at ScaleY 0.5 the step is 5, so a TapScope of 8 rises 40 for a tap
            // and 80 for a drag.
            int step = (int)(actor.VerticalSpeed * Core.ScaleY);
            Assert.Equal(new[] { actor.TapScope * step, 2 * actor.TapScope * step }, rises);
        }

        /// <summary>
        /// Draws the level until the actor passes x (reference units), for at most 500 frames.
        /// </summary>
        private void DrawUntil(Level level, int x)
        {
            // The 500-frame cap ends the loop if the actor never passes x, and the assertions
            // after it then fail.
            for (int frame = 0; frame < 500 && level.Actor.PlayerParams.PosX <= x * Core.ScaleX; frame++)
            {
                game.Draw(level);
            }
        }

        [Fact]
        public void ActorFindsPlatformsUnderBehindAndAheadOfIt()
        {
            game.Run(() =>
            {
                LevelParams levelParams = GameFixture.ReadLevel(1);
                Level level = new Level(levelParams, core.Content);
                Actor actor = level.Actor;
                game.Draw(level);
                // GetHeight gives the standing y over a platform at 300 and 0 over the gap at 950.
                Assert.Equal((int)(800 * Core.ScaleY) - (int)(Core.ScaleY * 100), actor.GetHeight((int)(300 * Core.ScaleX)));
                Assert.Equal(0, actor.GetHeight((int)(950 * Core.ScaleX)));
                // At the start nothing lies to the left, and the nearest platform at the right is
                // the one underneath.
                Assert.Null(actor.GetNearestPlatformAtLeft());
                Assert.Same(levelParams.Platforms[0], actor.GetNearestPlatformAtRight());
                Assert.True(actor.IsPlayerOnPlatform());

                level.Update(GestureType.Tap);
                DrawUntil(level, 600);
                level.Update(GestureType.Tap);
                DrawUntil(level, 700);
                // At 700, after the jump tap at 600, the actor is over the gap.
                Assert.False(actor.IsPlayerOnPlatform());
                DrawUntil(level, 1300);
                // Past 1300 it stands on the second platform, and the first is now the nearest at
                // the left.
                Assert.Same(levelParams.Platforms[0], actor.GetNearestPlatformAtLeft());
                Assert.Same(levelParams.Platforms[1], actor.GetNearestPlatformAtRight());
                Assert.True(actor.IsPlayerOnPlatform());
            });
        }

        [Fact]
        public void PointsObstacleScoresOnceAndLifeObstacleVanishesWithoutScore()
        {
            List<int> scores = new List<int>();
            List<ActorReactions> reactions = new List<ActorReactions>();
            // A Points obstacle at 300 and a Life obstacle at 600, both on the actor's path.
            LevelParams levelParams = Flat(Still(ObstacleBehavior.Points, 300), Still(ObstacleBehavior.Life, 600));
            game.Run(() =>
            {
                Level level = new Level(levelParams, core.Content);
                level.UpdateScoreEvent += scores.Add;
                level.ReactionEvent += reactions.Add;
                Play(level, 300);
            });
            // Only the Points obstacle adds a score, and it adds it once.
            Assert.Equal(new[] { 10 }, scores);
            Assert.Contains(ActorReactions.Points, reactions);
            // Both obstacles turn invisible once hit; levelParams is read on the test thread after
            // Run returns.
            Assert.All(levelParams.Obstacles, obstacle => Assert.False(obstacle.Visible));
        }

        [Fact]
        public void KillObstacleFailsTheLevelWithAKillReaction()
        {
            List<ActorReactions> reactions = new List<ActorReactions>();
            Assert.Equal("failed", game.Run(() =>
            {
                // A Kill obstacle at 400 on the path must fail the run with exactly one reaction,
                // Kill.
                Level level = new Level(Flat(Still(ObstacleBehavior.Kill, 400)), core.Content);
                level.ReactionEvent += reactions.Add;
                return Play(level, 300);
            }));
            Assert.Equal(ActorReactions.Kill, reactions.Single());
        }

        /// <summary>
        /// The obstacle's box is scaled as a whole: on a screen twice as tall, a box that reaches
        /// the actor only at the scaled height still hits it.
        /// </summary>
        [Fact]
        public void ObstacleHitBoxHeightIsScaled()
        {
            // At ScaleY 2 the platform top is 1000 px and the actor's y is 1000 − 200 = 800; the
            // obstacle starts at 700 px, so its 100-unit height reaches 900 px when scaled but
            // only 800 px if not.
            Assert.Equal("failed", game.AtScale(1, 2, () =>
            {
                LevelParams levelParams = Flat(Still(ObstacleBehavior.Kill, 100, 350));
                levelParams.Obstacles[0].Height = 100;
                levelParams.Platforms[0].StartY = 500;
                return Play(new Level(levelParams, core.Content), 3);
            }));
        }

        private static Obstacle Patrol(bool vertical)
        {
            // Both patrols start at (500, 500) and move 100 units either way.
            Obstacle obstacle = Still(ObstacleBehavior.Kill, 500, 500);
            obstacle.IsMovable = true;
            obstacle.IsHorizontalMovement = !vertical;
            obstacle.IsVerticalMovement = vertical;
            // The horizontal patrol has both directions false, so it starts rightward; the
            // vertical one starts upward.
            obstacle.InitialLeftDirection = vertical;
            obstacle.InitialTopDirection = vertical;
            obstacle.RightImages = new List<string> { "Star" };
            obstacle.HorizantalDispacement = 100;
            obstacle.MaxVirticleDisplacement = 100;
            // Speed 10 a frame: 500 to 600 and back to 400 takes about 30 of the 60 frames drawn.
            obstacle.FrameRefreshRate = 1;
            obstacle.Speed = 10;
            return obstacle;
        }

        [Fact]
        public void KillObstaclesPatrolAndTurnAtTheirDisplacement()
        {
            List<int> xs = new List<int>(), ys = new List<int>();
            game.Run(() =>
            {
                // A separate content manager, so its assets can be unloaded at the end without
                // touching core.Content.
                LevelContentManager content = new LevelContentManager(core.Services, core.Content.RootDirectory);
                GameReactiveAssets horizontal = new GameReactiveAssets(Patrol(false), content);
                GameReactiveAssets vertical = new GameReactiveAssets(Patrol(true), content);
                for (int frame = 0; frame < 60; frame++)
                {
                    game.Drawing(() =>
                    {
                        horizontal.Draw(game.Batch);
                        vertical.Draw(game.Batch);
                    });
                    xs.Add(horizontal.CurrentX);
                    ys.Add(vertical.CurrentY);
                }
                content.Unload();
            });
            // Turning points and start in pixels: right 600, left 400, start 500, top 400.
            int right = (int)(600 * Core.ScaleX), left = (int)(400 * Core.ScaleX), x = (int)(500 * Core.ScaleX);
            int top = (int)(400 * Core.ScaleY), y = (int)(500 * Core.ScaleY), step = (int)(10 * Core.ScaleY);
            // Horizontal: rightward first, turning back at StartX plus and minus the displacement.
            Assert.True(xs[0] > x);
            Assert.InRange(xs.Max(), right - 10, right);
            // The leftward turn comes only once x is below left, by less than 10 px.
            Assert.InRange(xs.Min(), left - 10, left - 1);
            // Vertical: upward first, to StartY less the displacement, and back down to StartY.
            Assert.True(ys[0] < y);
            Assert.InRange(ys.Min(), top - step, top + step);
            // Coming back down, the vertical patrol passes StartY by at most one scaled step.
            Assert.InRange(ys.Max(), y + 1, y + step);
        }

        [Fact]
        public void CollectedPointsRiseBeforeVanishingByVerticalScale()
        {
            // At ScaleX 2 and ScaleY 1 the star must stay visible for exactly 20 frames, so the
            // rise follows the vertical scale only; the loop stops at 100 frames if it never
            // vanishes.
            Assert.Equal(20, game.AtScale(2, 1, () =>
            {
                LevelContentManager content = new LevelContentManager(core.Services, core.Content.RootDirectory);
                GameReactiveAssets star = new GameReactiveAssets(Still(ObstacleBehavior.Points, 300), content);
                // Starts the collected animation; Visible turns false when it ends, which ends the
                // loop.
                star.InitiateInvisible();
                int frame = 0;
                while (star.ObParams.Visible && frame < 100)
                {
                    game.Drawing(() => star.Draw(game.Batch));
                    frame++;
                }
                content.Unload();
                return frame;
            }));
        }
    }
}
