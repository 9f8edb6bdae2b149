/*
 * Supplies the app's fixed configuration as a Settings object: content names for screens, images
 * and sounds, button rectangles, text positions, ad unit IDs, the level JSON file name and two
 * durations.
 */
namespace Calleza
{
    class AppSettings
    {
        /// <summary>
        /// Play and Exit share width, height and StartY and differ only in StartX, so both buttons
        /// sit on the same row.
        /// </summary>
        public Settings GetAppSettings()
        {
            // A new object is built on each call, so changing one result leaves later calls
            // unaffected.
            return new Settings
            {
                GameEndImage = "GameOver",
                GameSound = "RunningSound",
                GameScreen = "GameScreen",
                LevelScreen = "LevelScreen",
                LevelFailedScreen = "LevelFailed",
                InterstitialAddDuration = 30,
                PlayButtonImage = "Play",
                ExitButtonImage = "Exit",
                PlayStartX = 1500,
                PlayStartY = 900,
                PlayWidth = 300,
                PlayHeight = 150,
                ExitStartX = 50,
                ExitStartY = 900,
                ExitWidth = 300,
                ExitHeight = 150,
                FinishImage = "Finish",
                SuccessLevelTextPosX = 0.5f,
                SuccessLevelTextPosY = 0.55f,

                FailureLevelTextPosX = 0.45f,
                FailureLevelTextPosY = 0.56f,
                BannerId = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_UNIT_ID",
                InterstitialId = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_UNIT_ID",
                RewardsId = "",

                LevelJsonName = "Calleza.json",
                LoadingScreen = "LoadingScreen",
                AdFailedDuration = 7000,

                PointsSound = "Coin",
                KillSound = "PlayerKilled",
                SuccessSound = "ExitReached",
                FailSound = "PlayerFall",
                RetryButtonImage = "Retry",
                MenuImage = "Menu",
                FadedButtonImage = "LevelUnselect",
                ButtonImage = "LevelSelect",
                ForwardButton = "forward",
                BackwardButton = "backward",
                PlayIcon = "play_icon",
                PauseIcon = "pause_icon",
                SoundIcon = "soundon",
                SoundOffIcon = "soundoff"

            };
        }
    }
}
