/*
 * Animates and draws one obstacle of a level, and reports its reactions through two events. The
 * constructor scales the obstacle's start position by Core.ScaleX and Core.ScaleY and loads its
 * image lists through the level's LevelContentManager. Each Draw call advances a frame counter,
 * lets the handler for the obstacle's Behavior pick currentImage and move the asset, then draws it
 * if still visible. Kill obstacles patrol horizontally or vertically; Life and Points obstacles,
 * once InitiateInvisible is called, rise by a growing step until hidden. Points obstacles raise
 * UpdateScoreEvent when they are hidden.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
namespace Calleza
{
	public class GameReactiveAssets
	{
        #region Private Member Variables

        /// <summary>
        /// Frames loaded from Obstacle.Images; null when Images is null, yet every handler indexes
        /// it.
        /// </summary>
        private List<Texture2D> leftImages;
        /// <summary>
        /// Loaded only when RightImages is set; the Kill handler uses it while moving right.
        /// </summary>
        private List<Texture2D> rightImages;
        private LevelContentManager Content;
        public Texture2D currentImage;
        private bool isRight;
		private bool isTop;
        private int horLeftIndex;
        private int horRightIndex;
        private int verTopIndex;
        private int verBottomIndex;
		/// <summary>
		/// Counts Draw calls and wraps from 1999 back to 0; each handler advances animation when it
		/// is a multiple of FrameRefreshRate, so that rate must not be zero.
		/// </summary>
		private int frameCount;
		/// <summary>
		/// Grows by Speed each frame after InvisibleInitiated, so the upward step keeps increasing.
		/// </summary>
		private int addedHeight;
		/// <summary>
		/// X frozen by InitiateInvisible and drawn in place of CurrentX from then on.
		/// </summary>
		private int staticX;

        #endregion
        #region Public Member Variables

		public Obstacle ObParams { get; set; }
	    public bool InvisibleInitiated { get; set; }
	    public int CurrentX { get; set; }
	    public int CurrentY { get; set; }
	 
        #endregion
        #region Delegates & Events

        public event UpdateScoreDelegate UpdateScoreEvent;
	    public event ReactionDelegate reactionEvent;

        #endregion
        #region Constructors & Functions

		public GameReactiveAssets(Obstacle obstacle,LevelContentManager contentManager)
		{
			ObParams = obstacle;
			Content = contentManager;
            InvisibleInitiated = false;
			// Positions are stored unscaled; StartX 100 with ScaleX 1.5 gives CurrentX 150.
			CurrentX = (int)(ObParams.StartX * Core.ScaleX);
			CurrentY = (int)(ObParams.StartY * Core.ScaleY);
			isRight = ObParams.InitialLeftDirection ? false : true;
			isTop = ObParams.InitialTopDirection;
			if(ObParams.Images != null)
			{
				leftImages = new List<Texture2D>();
			    foreach (var x in ObParams.Images)
			    {
					leftImages.Add(Content.LoadTexture(x));
			    }
			}
			if( ObParams.RightImages != null)
			{
				rightImages = new List<Texture2D>();
                foreach (var x in ObParams.RightImages)
                {
                    rightImages.Add(Content.LoadTexture(x));
                }
            }
		}

		public void Draw(SpriteBatch spriteBatch)
		{
		    frameCount++;
			if (frameCount == 2000)
			{
			    frameCount = 0;
			}
		    switch (ObParams.Behavior)
			{
				case ObstacleBehavior.Kill:
					HandleKillAsset(spriteBatch);
					break;
				case ObstacleBehavior.Points:
					HandlePointsAsset(spriteBatch);
                    break;
				case ObstacleBehavior.Life:
					HandleLifeAsset(spriteBatch);
					break;
			}
			if (ObParams.Visible)
			{
                // The handler above runs first, so an asset it hides in this call is already not
                // drawn.
                spriteBatch.Draw(currentImage, new Rectangle(!InvisibleInitiated ? CurrentX : staticX, CurrentY, (int)(ObParams.Width * Core.ScaleX), (int)(ObParams.Height * Core.ScaleY)), Color.White);
			}
		}

	    /// <summary>
	    /// Raises a Points reaction whatever the Behavior, then freezes the drawn X at its current
	    /// value.
	    /// </summary>
	    public void InitiateInvisible()
	    {
	        if (reactionEvent != null)
	        {
	            reactionEvent(ActorReactions.Points);
	        }
	        InvisibleInitiated = true;
	        staticX = CurrentX;
	    }
        #endregion
        #region Private Functions
		private void HandleLifeAsset(SpriteBatch spriteBatch)
		{
			currentImage = leftImages[horLeftIndex];
		    // With FrameRefreshRate 5 and three frames, the index moves on frames 5, 10 and 15,
		    // giving 1, 2, then back to 0.
		    if (frameCount % ObParams.FrameRefreshRate == 0)
			{
			    horLeftIndex++;
			    if (horLeftIndex == leftImages.Count)
			    {
			        horLeftIndex = 0;
			    }
				currentImage = leftImages[horLeftIndex];
			}
			if (InvisibleInitiated)
			{
				// Speed 2 gives steps of 2, 4, 6, 8, 10; with MaxVirticleDisplacement 10 the asset
				// hides on the fifth frame after rising 30, since the limit is tested on the step,
				// not the total.
				addedHeight += ObParams.Speed;
				CurrentY -= addedHeight;
				if (addedHeight >= ObParams.MaxVirticleDisplacement)
				{
					ObParams.Visible = false;
                }
			}
		}

		/// <summary>
		/// Only raises a Kill reaction; no state of the asset changes.
		/// </summary>
		public void SetActorKilled()
		{
		    if (reactionEvent != null)
		    {
		        reactionEvent(ActorReactions.Kill);
		    }
		}

		private void HandlePointsAsset(SpriteBatch spriteBatch)
		{
            currentImage = leftImages[horLeftIndex];
            if (frameCount % ObParams.FrameRefreshRate == 0)
			{
                horLeftIndex++;
                if (horLeftIndex == leftImages.Count)
                {
                    horLeftIndex = 0;
                }
                currentImage = leftImages[horLeftIndex];
			}
            if (InvisibleInitiated)
            {
                // Unlike the life handler, the step and the limit below are scaled by Core.ScaleY.
                addedHeight += (int)(ObParams.Speed * Core.ScaleY);
                CurrentY -= addedHeight;

                if (addedHeight >= (int)(ObParams.MaxVirticleDisplacement * Core.ScaleY))
                {
                    // Level no longer calls Draw once Visible is false, so through Level the
                    // points are reported once.
                    if (ObParams.Behavior == ObstacleBehavior.Points && UpdateScoreEvent != null)
                    {
                        UpdateScoreEvent(ObParams.Points);
                    }
                    ObParams.Visible = false;
                }
            }
		}

		private void HandleKillAsset(SpriteBatch spriteBatch)
		{
			// When starting to the right, RightImages must be set, or this indexes a null list.
			if (isRight)
			{
				currentImage = rightImages[horRightIndex];
			}
			else
			{
				currentImage = leftImages[horLeftIndex];
			}
			if (frameCount % ObParams.FrameRefreshRate == 0)
			{
				if (rightImages != null)
				{
					horRightIndex++;
                    if (horRightIndex == rightImages.Count)
                    {
                        horRightIndex = 0;
                    }
				}
                // Both vertical indices wrap at Images.Count, the same count as leftImages.
                verTopIndex++;
                if (verTopIndex == ObParams.Images.Count)
                {
                    verTopIndex = 0;
                }
				horLeftIndex++;
                if (horLeftIndex == leftImages.Count)
                {
                    horLeftIndex = 0;
                }
                verBottomIndex++;
                if (verBottomIndex == ObParams.Images.Count)
                {
                    verBottomIndex = 0;
                }
				if (ObParams.IsMovable)
				{
					if (ObParams.IsHorizontalMovement)
					{
						// Speed is in screen units here, while the bounds are scaled. If a step
						// passes the bound, the left branch below runs in the same call and undoes
						// it: from 148 with Speed 4 and bound 150, X goes to 152, flips, and
						// returns to 148.
						if (isRight)
						{
							CurrentX += ObParams.Speed;
							if ((int)(ObParams.StartX * Core.ScaleX + ObParams.HorizantalDispacement * Core.ScaleX) < CurrentX)
							{
								isRight = false;
							}
							currentImage = rightImages[horRightIndex];
						}
						if (!isRight)
						{
							CurrentX -= ObParams.Speed;
							if ((int)(ObParams.StartX * Core.ScaleX - ObParams.HorizantalDispacement * Core.ScaleX) > CurrentX)
							{
								isRight = true;
							}
							currentImage = leftImages[horLeftIndex];
						}
					}
					else if (ObParams.IsVerticalMovement)
					{
                        if (ObParams.IsMovable && ObParams.IsVerticalMovement && frameCount % ObParams.FrameRefreshRate == 0)
                        {
                            // Rises until above StartY minus MaxVirticleDisplacement, then falls
                            // until below StartY; as in the horizontal case, a flip lets the other
                            // branch run in the same call.
                            if (isTop)
                            {
                                CurrentY = (int)(CurrentY - ObParams.Speed * Core.ScaleY);
								if ((int)(ObParams.StartY * Core.ScaleY - ObParams.MaxVirticleDisplacement * Core.ScaleY) > CurrentY)
                                {
                                    isTop = false;
                                }
                                currentImage = leftImages[verTopIndex];
                            }
                            if (!isTop)
                            {
                                CurrentY += (int)(ObParams.Speed * Core.ScaleY);
								if ((int)(ObParams.StartY* Core.ScaleY) < CurrentY)
                                {
                                    isTop = true;
                                }
                                currentImage = leftImages[verBottomIndex];
                            }
                        }
					}
					else
					{
						currentImage = leftImages[horLeftIndex];
					}
				}
				else
				{
					currentImage = leftImages[horLeftIndex];
				}
			}
        }
        #endregion
	}
}
