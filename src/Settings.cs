/*
 * Holds app configuration in public get/set properties: names of content assets for screens,
 * buttons, icons and sounds, integer button rectangles, float text positions, ad unit IDs, the
 * level JSON file name and two integer durations. No value is validated, and unset strings stay
 * null while unset numbers stay 0.
 */
namespace Calleza
{
    public class Settings
    {
        public string GameEndImage { get; set; }
        public string GameSound { get; set; }
        public string GameScreen { get; set; }
        public string LevelScreen { get; set; }
        public int InterstitialAddDuration { get; set; }
        public string PlayButtonImage { get; set; }
        public string LevelFailedScreen { get; set; }
        public string ExitButtonImage { get; set; }
        public string RetryButtonImage { get; set; }
        public string FinishImage { get; set; }

        /// <summary>
        /// The Play button rectangle as X, Y, width and height; the Exit group below follows the
        /// same layout.
        /// </summary>
        public int PlayStartX { get; set; }
        public int PlayStartY { get; set; }
        public int PlayWidth { get; set; }
        public int PlayHeight { get; set; }

        public int ExitStartX { get; set; }
        public int ExitStartY { get; set; }
        public int ExitWidth { get; set; }
        public int ExitHeight { get; set; }


        /// <summary>
        /// Success and failure text positions, each given as an X and a Y.
        /// </summary>
        public float SuccessLevelTextPosX { get; set; }
        public float FailureLevelTextPosX { get; set; }

        public float SuccessLevelTextPosY { get; set; }
        public float FailureLevelTextPosY { get; set; }

        /// <summary>
        /// BannerId is passed as the ad unit ID when the banner is built at startup.
        /// </summary>
        public string BannerId { get; set; }
        public string InterstitialId { get; set; }
        public string RewardsId { get; set; }

        public string LevelJsonName { get; set; }
        public string LoadingScreen { get; set; }


        public string PointsSound { get; set; }
        public string KillSound { get; set; }
        public string SuccessSound { get; set; }
        public string FailSound { get; set; }

        public int AdFailedDuration { get; set; }

        public string MenuImage { get; set; }
        public string FadedButtonImage { get; set; }
        public string ButtonImage { get; set; }

        public string ForwardButton { get; set; }
        public string BackwardButton { get; set; }

        public string PauseIcon { get; set; }
        public string PlayIcon { get; set; }

        public string SoundIcon { get; set; }
        public string SoundOffIcon { get; set; }

    }
}
