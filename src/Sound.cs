/*
 * Loads one background song and four sound effects, using asset names from the app settings, and
 * plays them through MediaPlayer and SoundEffect. Construct it before calling anything else, since
 * every field is filled only in the constructor. The soundOn flag gates Resume and PlayEffect, so
 * muting stops both music resumption and effects. Pause and PlayGameMusic ignore the flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Calleza
{
    public delegate void ReactionDelegate(ActorReactions reaction);

    public class Sound
    {
        private Song runningPlay;
        private SoundEffect points;
        private SoundEffect kill;
        private SoundEffect levelEnd;
        private SoundEffect levelFailed;

        /// <summary>
        /// Starts true, so effects play until SetSoundState(false) is called.
        /// </summary>
        private bool soundOn = true;

        /// <summary>
        /// All five assets are loaded here, so later playback does no content loading.
        /// </summary>
        public Sound(ContentManager Content)
        {
            AppSettings appSettings = new AppSettings();
            Settings settings = appSettings.GetAppSettings();

            runningPlay = Content.Load<Song>(settings.GameSound);
            points = Content.Load<SoundEffect>(settings.PointsSound);
            kill = Content.Load<SoundEffect>(settings.KillSound);
            levelEnd = Content.Load<SoundEffect>(settings.SuccessSound);
            levelFailed = Content.Load<SoundEffect>(settings.FailSound);
        }

        public void PlayGameMusic()
        {
            MediaPlayer.Play(runningPlay);
            // Set after Play, so the song loops until it is paused.
            MediaPlayer.IsRepeating = true;
        }

        /// <summary>
        /// soundOn is assigned before Resume runs, because Resume checks it: SetSoundState(true)
        /// after false would otherwise see the old false and leave the music paused.
        /// </summary>
        public void SetSoundState(bool sOn)
        {
            soundOn = sOn;
            if (soundOn)
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }

        public void Pause()
        {
            MediaPlayer.Pause();
        }

        public void Resume()
        {
            // While muted this does nothing, so a general resume cannot restart the music.
            if (soundOn)
                MediaPlayer.Resume();
        }

        public void PlayEffect(ActorReactions actorReactions)
        {
            if (soundOn)
            {
                switch (actorReactions)
                {
                    // Life has no effect, so it stays silent even when sound is on.
                    case ActorReactions.Life:
                        break;
                    case ActorReactions.Kill:
                        kill.Play();
                        break;
                    case ActorReactions.Points:
                        points.Play();
                        break;
                    case ActorReactions.LevelEnd:
                        levelEnd.Play();
                        break;
                    case ActorReactions.LevelFailed:
                        levelFailed.Play();
                        break;
                }
            }
        }
    }
}
