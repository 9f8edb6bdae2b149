/*
 * Shows a paged level-select screen of five level buttons per page and reports the chosen level to
 * listeners. The constructor works out which page to open and how far the player may go from the
 * saved scores and the level count, then loads the textures. Draw paints the current page and
 * records whether the back and forward arrows are live. Update reads one touch gesture and maps it
 * back into the same layout coordinates. It raises SelectedLevelEvent for an unlocked level or
 * turns the page. Update's arrow handling relies on flags that only Draw sets, so Draw must have
 * run at least once for the arrows to respond.
 */
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Gms.Ads;
using Android.Gms.Ads.Purchase;
using Android.App;
using Android.Views;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace Calleza
{
    public class Menu
    {
        /// <summary>
        /// One past the highest level with a saved score, at most the last level. Every level up
        /// to and including this number counts as unlocked.
        /// </summary>
        int levelsToPlay;
        /// <summary>
        /// Horizontal and vertical scale factors from layout units to screen pixels, plus a
        /// vertical offset that Update subtracts from touch Y before dividing by sY; Draw does not
        /// add the offset.
        /// </summary>
        float sX, sY, adY;
        ContentManager Content;
        /// <summary>
        /// Zero-based page number; page n shows levels n*5+1 through n*5+5.
        /// </summary>
        int menuIndex;
        Texture2D menuImage;
        Texture2D fadedButtonImage;
        Texture2D buttonImage;
        Texture2D forwardImage;
        Texture2D backImage;
        /// <summary>
        /// Number of levels in Core.Levels, or 0 if that list is null.
        /// </summary>
        int totLevels;
        Core Core;
        /// <summary>
        /// Highest level key in the saved scores, or 0 when there is no saved data or no score
        /// table.
        /// </summary>
        int levelsPlayed;
        /// <summary>
        /// Set on every Draw from the current page and read by Update to decide whether an arrow
        /// tap changes the page; both start false until the first Draw.
        /// </summary>
        bool forwardEnabled, backEnabled;
        /// <summary>
        /// Handlers receive the one-based level number of the tapped, unlocked button.
        /// </summary>
        public delegate void SelectedLevel(int level);
        public event SelectedLevel SelectedLevelEvent;


        /// <summary>
        /// Content must be assigned before CreateAssets runs, because that method loads every
        /// texture through it.
        /// </summary>
        public Menu(ContentManager content, Core core, float scaleX, float scaleY, int adjY)
        {
            Content = content;
            Core = core;
            if (core.GetSavedData() != null)
            {
                if (core.GetSavedData().LevelScores != null)
                {
                    // Takes the largest level number among the scored levels, whatever order the
                    // keys are stored in.
                    levelsPlayed = core.GetSavedData().LevelScores.Keys.Max<int>(a => a);
                    levelsToPlay = levelsPlayed + 1;
                }
                else
                {
                    levelsPlayed = 0;
                    levelsToPlay = 1;
                }
            }
            else
            {
                levelsPlayed = 0;
                levelsToPlay = 1;
            }

            // Opens on the page holding the level after the highest scored one: with 7 scored, 7/5
            // = 1, so the page shows levels 6 to 10. With exactly 5 scored, 5/5 = 1, which opens
            // straight onto level 6.
            if (levelsPlayed > 0)
            {
                menuIndex = levelsPlayed / 5;
            }

            // When Levels is null, totLevels stays 0, and the clamp below lowers levelsToPlay to
            // 0.
            if (core.Levels != null)
            {
                totLevels = core.Levels.Count;
            }
            // No slot past the last level counts as unlocked.
            if (levelsToPlay > totLevels)
            {
                levelsToPlay = totLevels;
            }
            sX = scaleX;
            sY = scaleY;
            adY = adjY;
            CreateAssets();
        }


        /// <summary>
        /// Texture asset names come from the settings object that AppSettings returns, so the
        /// artwork can change without touching this class.
        /// </summary>
        void CreateAssets()
        {
            AppSettings appSettings = new AppSettings();

            Settings settings = appSettings.GetAppSettings();
            menuImage = Content.Load<Texture2D>(settings.MenuImage);
            fadedButtonImage = Content.Load<Texture2D>(settings.FadedButtonImage);
            buttonImage = Content.Load<Texture2D>(settings.ButtonImage);
            forwardImage = Content.Load<Texture2D>(settings.ForwardButton);
            backImage = Content.Load<Texture2D>(settings.BackwardButton);
        }

        /// <summary>
        /// All positions are layout units multiplied by sX or sY. Slot k (1 to 5) sits at x = 285 +
        /// 275*(k-1), y = 230, size 250 by 250, and its number is drawn 75 units in from the
        /// top-left corner. Update tests the same rectangles, so both methods must change together.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(menuImage, new Rectangle(0, 0, (int)Core.DeviceX, (int)Core.DeviceY), Color.White);

            // On the first page, slot 1 is always drawn as a live green button for level 1,
            // without checking totLevels or levelsToPlay.
            if (menuIndex == 0)
            {

                spriteBatch.Draw(buttonImage, new Rectangle((int)(285 * sX), (int)(230 * sY), (int)(250 * sX), (int)(250 * sY)), Color.White);
                spriteBatch.DrawString(Core.levelDrawFont, ((menuIndex * 5)+1).ToString(), new Vector2
                {
                    X = (int)(360 * sX),
                    Y = (int)(305 * sY)
                },
                Color.Green);
            }
            else
            {
                // On later pages, slot 1 is always drawn, but faded and gray when the page starts
                // past the last level or past the unlocked range.
                if (totLevels >= (((menuIndex) * 5) + 1))
                {
                    if (levelsToPlay >= (((menuIndex) * 5) + 1))
                    {
                        spriteBatch.Draw(buttonImage, new Rectangle((int)(285 * sX), (int)(230 * sY), (int)(250 * sX), (int)(250 * sY)), Color.White);
                        spriteBatch.DrawString(Core.levelDrawFont, ((menuIndex * 5) + 1).ToString(), new Vector2
                        {
                            X = (int)(360 * sX),
                            Y = (int)(305 * sY)
                        },
                        Color.Green);
                    }
                    else
                    {
                        spriteBatch.Draw(fadedButtonImage, new Rectangle((int)(285 * sX), (int)(230 * sY), (int)(250 * sX), (int)(250 * sY)), Color.White);
                        spriteBatch.DrawString(Core.levelDrawFont, ((menuIndex * 5) + 1).ToString(), new Vector2
                        {
                            X = (int)(360 * sX),
                            Y = (int)(305 * sY)
                        },
                        Color.Gray);
                    }
                }
                else
                {
                    spriteBatch.Draw(fadedButtonImage, new Rectangle((int)(285 * sX), (int)(230 * sY), (int)(250 * sX), (int)(250 * sY)), Color.White);
                    spriteBatch.DrawString(Core.levelDrawFont, ((menuIndex * 5) + 1).ToString(), new Vector2
                    {
                        X = (int)(360 * sX),
                        Y = (int)(305 * sY)
                    },
                    Color.Gray);
                }
            }


            // Slots 2 to 5 are drawn only when that level exists. A level that exists but lies
            // beyond levelsToPlay gets the faded texture and gray number.
            if (totLevels >= (((menuIndex) * 5) + 2))
            {
                if (levelsToPlay >= (((menuIndex) * 5) + 2))
                {
                    spriteBatch.Draw(buttonImage, new Rectangle((int)(560 * sX), (int)(230 * sY), (int)(250 * sX), (int)(250 * sY)), Color.White);
                    spriteBatch.DrawString(Core.levelDrawFont, ((menuIndex * 5) + 2).ToString(), new Vector2
                    {
                        X = (int)(635 * sX),
                        Y = (int)(305 * sY)
                    },
                    Color.Green);
                }
                else
                {
                    spriteBatch.Draw(fadedButtonImage, new Rectangle((int)(560 * sX), (int)(230 * sY), (int)(250 * sX), (int)(250 * sY)), Color.White);
                    spriteBatch.DrawString(Core.levelDrawFont, ((menuIndex * 5) + 2).ToString(), new Vector2
                    {
                        X = (int)(635 * sX),
                        Y = (int)(305 * sY)
                    },
                    Color.Gray);
                }
            }


            if (totLevels >= (((menuIndex) * 5) + 3))
            {
                if (levelsToPlay >= (((menuIndex) * 5) + 3))
                {
                    spriteBatch.Draw(buttonImage, new Rectangle((int)(835 * sX), (int)(230 * sY), (int)(250 * sX), (int)(250 * sY)), Color.White);
                    spriteBatch.DrawString(Core.levelDrawFont, ((menuIndex * 5) + 3).ToString(), new Vector2
                    {
                        X = (int)(910 * sX),
                        Y = (int)(305 * sY)
                    },
                    Color.Green);
                }
                else
                {
                    spriteBatch.Draw(fadedButtonImage, new Rectangle((int)(835 * sX), (int)(230 * sY), (int)(250 * sX), (int)(250 * sY)), Color.White);
                    spriteBatch.DrawString(Core.levelDrawFont, ((menuIndex * 5) + 3).ToString(), new Vector2
                    {
                        X = (int)(910 * sX),
                        Y = (int)(305 * sY)
                    },
                    Color.Gray);
                }
            }


            if (totLevels >= (((menuIndex) * 5) + 4))
            {
                if (levelsToPlay >= (((menuIndex) * 5) + 4))
                {
                    spriteBatch.Draw(buttonImage, new Rectangle((int)(1110 * sX), (int)(230 * sY), (int)(250 * sX), (int)(250 * sY)), Color.White);
                    spriteBatch.DrawString(Core.levelDrawFont, ((menuIndex * 5) + 4).ToString(), new Vector2
                    {
                        X = (int)(1185 * sX),
                        Y = (int)(305 * sY)
                    },
                    Color.Green);
                }
                else
                {
                    spriteBatch.Draw(fadedButtonImage, new Rectangle((int)(1110 * sX), (int)(230 * sY), (int)(250 * sX), (int)(250 * sY)), Color.White);
                    spriteBatch.DrawString(Core.levelDrawFont, ((menuIndex * 5) + 4).ToString(), new Vector2
                    {
                        X = (int)(1185 * sX),
                        Y = (int)(305 * sY)
                    },
                    Color.Gray);
                }
            }


            if (totLevels >= (((menuIndex) * 5) + 5))
            {
                if (levelsToPlay >= (((menuIndex) * 5) + 5))
                {
                    spriteBatch.Draw(buttonImage, new Rectangle((int)(1385 * sX), (int)(230 * sY), (int)(250 * sX), (int)(250 * sY)), Color.White);
                    spriteBatch.DrawString(Core.levelDrawFont, ((menuIndex * 5) + 5).ToString(), new Vector2
                    {
                        X = (int)(1460 * sX),
                        Y = (int)(305 * sY)
                    },
                    Color.Green);
                }
                else
                {
                    spriteBatch.Draw(fadedButtonImage, new Rectangle((int)(1385 * sX), (int)(230 * sY), (int)(250 * sX), (int)(250 * sY)), Color.White);
                    spriteBatch.DrawString(Core.levelDrawFont, ((menuIndex * 5) + 5).ToString(), new Vector2
                    {
                        X = (int)(1460 * sX),
                        Y = (int)(305 * sY)
                    },
                    Color.Gray);
                }
            }

            // The back arrow is drawn at layout (85, 280), size 100 by 100, whenever this is not
            // the first page.
            if (menuIndex > 0)
            {
                spriteBatch.Draw(backImage, new Rectangle((int)(85 * sX), (int)(280 * sY), (int)(100 * sX), (int)(100 * sY)), Color.White);
                backEnabled = true;
            }
            else
            {
                backEnabled = false;
            }
            // The forward arrow appears only when levels exist beyond this page. With 12 levels,
            // page 1 checks 12 > 10 and shows it; page 2 checks 12 > 15 and hides it.
            if (totLevels > (5 + (menuIndex * 5)))
            {
                spriteBatch.Draw(forwardImage, new Rectangle((int)(1730 * sX), (int)(280 * sY), (int)(100 * sX), (int)(100 * sY)), Color.White);
                forwardEnabled = true;
            }
            else
            {
                forwardEnabled = false;
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Only one gesture is read per call, so a backlog of gestures is drained over several
        /// frames.
        /// </summary>
        public void Update()
        {
            if (TouchPanel.IsGestureAvailable)
            {
                GestureSample sample = TouchPanel.ReadGesture();
                if (sample.GestureType == GestureType.Tap || sample.GestureType == GestureType.DoubleTap)
                {
                    // The touch point is converted to layout units as X/sX and (Y - adY)/sY, and
                    // compared inclusively with each button rectangle. Example: sX = sY = 0.5, adY
                    // = 20, tap at (700, 150) gives x 1400 and y 260, which falls in slot 5, so
                    // level menuIndex*5+5 is selected. The slot tests form one else-if chain, so
                    // at most one level is chosen per tap.
                    if ((sample.Position.X / sX) >= 285 && (sample.Position.X / sX) <= 535)
                    {
                        if ((sample.Position.Y - adY) / sY >= 230 && (sample.Position.Y - adY) / sY <= 480)
                        {
                            if (SelectedLevelEvent != null)
                            {
                                // Only the unlocked gate applies here; levelsToPlay is already
                                // clamped to totLevels, so any level that passes it exists.
                                if (((menuIndex * 5) + 1) <= levelsToPlay)
                                {
                                    SelectedLevelEvent((menuIndex * 5) + 1);
                                }
                            }
                        }
                    }
                    else if ((sample.Position.X / sX) >= 560 && (sample.Position.X / sX) <= 810)
                    {
                        if ((sample.Position.Y - adY) / sY >= 230 && (sample.Position.Y - adY) / sY <= 480)
                        {
                            if (SelectedLevelEvent != null)
                            {
                                if (((menuIndex * 5) + 2) <= levelsToPlay)
                                {
                                    SelectedLevelEvent((menuIndex * 5) + 2);
                                }
                            }
                        }
                    }
                    else if ((sample.Position.X / sX) >= 835 && (sample.Position.X / sX) <= 1085)
                    {
                        if ((sample.Position.Y - adY) / sY >= 230 && (sample.Position.Y - adY) / sY <= 480)
                        {
                            if (SelectedLevelEvent != null)
                            {
                                if (((menuIndex * 5) + 3) <= levelsToPlay)
                                {
                                    SelectedLevelEvent((menuIndex * 5) + 3);
                                }
                            }
                        }
                    }
                    else if ((sample.Position.X / sX) >= 1110 && (sample.Position.X / sX) <= 1360)
                    {
                        if ((sample.Position.Y - adY) / sY >= 230 && (sample.Position.Y - adY) / sY <= 480)
                        {
                            if (SelectedLevelEvent != null)
                            {
                                if (((menuIndex * 5) + 4) <= levelsToPlay)
                                {
                                    SelectedLevelEvent((menuIndex * 5) + 4);
                                }
                            }
                        }
                    }
                    else if ((sample.Position.X / sX) >= 1385 && (sample.Position.X / sX) <= 1635)
                    {
                        if ((sample.Position.Y - adY) / sY >= 230 && (sample.Position.Y - adY) / sY <= 480)
                        {
                            if (SelectedLevelEvent != null)
                            {
                                if (((menuIndex * 5) + 5) <= levelsToPlay)
                                {
                                    SelectedLevelEvent((menuIndex * 5) + 5);
                                }
                            }
                        }
                    }

                    // The arrow tests run separately from the slot chain. Their rectangles match
                    // the 100 by 100 arrows that Draw paints.
                    if ((sample.Position.X / sX) >= 85 && (sample.Position.X / sX) <= 185)
                    {
                        if ((sample.Position.Y - adY) / sY >= 280 && (sample.Position.Y - adY) / sY <= 380)
                        {
                            // backEnabled is only true when menuIndex was above 0 at the last
                            // Draw, so this cannot move below page 0.
                            if (backEnabled)
                            {
                                menuIndex--;
                            }
                        }
                    }

                    if ((sample.Position.X / sX) >= 1730 && (sample.Position.X / sX) <= 1830)
                    {
                        if ((sample.Position.Y - adY) / sY >= 280 && (sample.Position.Y - adY) / sY <= 380)
                        {
                            if (forwardEnabled)
                            {
                                // The new page shows on the next Draw, which also recomputes both
                                // arrow flags for it.
                                menuIndex++;
                            }
                        }
                    }
                }
            }
        }
    }
}
