/*
 * Checks content handling inside the shared fixture's game.Run. Unloading a level disposes only
 * the textures it loaded, not ones in the game's own content manager. LevelContentManager returns
 * one instance per asset name and restores pixels through ReloadAssets. Sound plays effects only
 * while it is on, and plays none for Life.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Calleza.Tests
{
    /// <summary>
    /// Tests in one xUnit collection share the GameFixture and do not run in parallel.
    /// </summary>
    [Collection("Game")]
    public class ContentTests
    {
        private readonly GameFixture game;
        private readonly Core core;

        public ContentTests(GameFixture game)
        {
            this.game = game;
            core = game.Core;
        }

        [Fact]
        public void LevelUnloadFreesItsOwnTexturesOnly()
        {
            game.Run(() =>
            {
                Texture2D shared = core.Content.Load<Texture2D>("Background");
                Level level = new Level(GameFixture.ReadLevel(1), core.Content);
                Texture2D background = level.BackGround;
                // The level's background must be its own instance, not the texture cached by the
                // game's content manager.
                Assert.NotSame(shared, background);
                level.UnloadContent();
                Assert.True(background.IsDisposed);
                Assert.False(shared.IsDisposed);
            });
        }

        [Fact]
        public void LevelContentManagerKeepsOneAssetANameAndReloadsThem()
        {
            game.Run(() =>
            {
                LevelContentManager content = new LevelContentManager(core.Services, core.Content.RootDirectory);
                Texture2D star = content.LoadTexture("Star");
                Assert.Same(star, content.LoadTexture("Star"));
                Assert.Same(content.LoadFont("LevelFont"), content.LoadFont("LevelFont"));
                Assert.Same(content.LoadSong("RunningSound"), content.LoadSong("RunningSound"));
                Color[] original = new Color[16], pixels = new Color[16];
                star.GetData(original);
                // The texture is blanked so that only a reload can bring the original pixels back.
                star.SetData(new Color[16]);
                content.ReloadAssets();
                star.GetData(pixels);
                Assert.Equal(original, pixels);
                content.Unload();
            });
        }

        [Fact]
        public void SoundLoopsMusicAndPlaysEffectsOnlyWhileOnAndNoneForLife()
        {
            game.Run(() =>
            {
                Sound sound = new Sound(core.Content);
                sound.PlayGameMusic();
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.True(MediaPlayer.IsRepeating);
                int playing = game.PlayingEffects();
                sound.PlayEffect(ActorReactions.Kill);
                sound.PlayEffect(ActorReactions.Life);
                // Kill adds one playing effect, and Life adds none.
                Assert.Equal(playing + 1, game.PlayingEffects());

                sound.SetSoundState(false);
                sound.PlayEffect(ActorReactions.Points);
                sound.Resume();
                Assert.Equal(playing + 1, game.PlayingEffects());
                // While sound is off, effects are dropped and Resume leaves the music paused.
                Assert.Equal(MediaState.Paused, MediaPlayer.State);

                sound.SetSoundState(true);
                sound.PlayEffect(ActorReactions.LevelEnd);
                Assert.Equal(playing + 2, game.PlayingEffects());
                // Turning sound back on lets effects play again and restarts the music.
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            });
        }
    }
}
