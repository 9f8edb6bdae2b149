/*
 * Runs one player sprite across a level of platforms, and each Draw call both advances the
 * simulation and draws the current frame. Update turns a tap or a completed drag into a jump that
 * rises for TapScope frames and then glides down for as many again, or twice that for a drag. Draw
 * moves x forward, follows the platform top from GetHeight, falls through gaps, tests obstacle
 * hits, and writes x, y and the scaled sprite size into PlayerParams. The platform and hit queries
 * read PlayerParams, so they see the previous frame's position. Failure and completion are
 * reported through LevelFailedEvent and LevelFinishedEvent.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;


namespace Calleza
{
    class Actor
    {
        /// <summary>
        /// Level-supplied actor settings: image names, speeds, RefreshFrame, TapScope, the start
        /// point, and MutiplicationFactor, which scales every sprite size used here.
        /// </summary>
        public ActorParams actParams;
        /// <summary>
        /// Platforms in design units; every query scans the whole list and multiplies by
        /// Core.ScaleX or Core.ScaleY.
        /// </summary>
        private List<PlatformParams> platParams;
        /// <summary>
        /// Position and scaled size as of the end of the last Draw; the platform and hit queries
        /// read it, so they lag behind x and y by one frame.
        /// </summary>
        public PlayerParams PlayerParams { get; set; }



        private LevelContentManager Content;
        /// <summary>
        /// Animation frames loaded once by CreateObjects; each list needs at least one texture
        /// because Draw indexes into it.
        /// </summary>
        private List<Texture2D> Running;
        private List<Texture2D> Jumping;
        private List<Texture2D> Falling;
        private List<GameReactiveAssets> Obstacles;
        private Texture2D Stand;

        /// <summary>
        /// Both events are raised from Draw, each only after a null check.
        /// </summary>
        public event LevelFailed LevelFailedEvent;
        public event LevelFinished LevelFinishedEvent;

        /// <summary>
        /// Multiplies the sprite height when seating it on a platform; at 1 the sprite's bottom
        /// rests exactly on the platform top.
        /// </summary>
        private int elevationFactor = 1;
        /// <summary>
        /// tapEnable is true while a jump runs and stops new gestures from restarting it; startGame
        /// is set by any tap or drag and cleared on a kill, a floor failure or the finish.
        /// </summary>
        private bool tapEnable = false, startGame = false, firstTime = true;
        /// <summary>
        /// Rise frames left in the current jump.
        /// </summary>
        private int tapScope;
        private Texture2D currentImage;
        /// <summary>
        /// frame counts moving Draw calls, so the animation indices advance once every RefreshFrame
        /// calls.
        /// </summary>
        private int curPos = 0, frame = 0;
        /// <summary>
        /// Working position in screen pixels, copied into PlayerParams at the end of Draw.
        /// </summary>
        private int x, y;

        /// <summary>
        /// Level start and end x in design units; egX, scaled by Core.ScaleX, is the x that
        /// finishes the level.
        /// </summary>
        int sgX;
        int egX;
        int jumpCurPos = 0, fallCurPos = 0;
        /// <summary>
        /// Set by the drop test at the end of Draw and never cleared in this class, so from then on
        /// the player only falls.
        /// </summary>
        bool playerDropped = false;

        /// <summary>
        /// isStarted turns true on the first moving frame; isOnStand freezes movement;
        /// fallAfterJump switches a jump from rising to gliding.
        /// </summary>
        bool isStarted = false, isOnStand = false, fallAfterJump = false;
        /// <summary>
        /// Glide frames left in the current jump.
        /// </summary>
        int fallScope = 0;


        /// <summary>
        /// Scales the start point to screen pixels, loads all textures, then snaps y onto the
        /// platform under x. GetHeight reads currentImage, so CreateObjects and the Stand
        /// assignment must come first. Example: StartX 100 with ScaleX 1.5 gives x = 150; if no
        /// platform spans x, GetHeight returns 0 and y starts at 0.
        /// </summary>
        public Actor(ActorParams actorParams, List<PlatformParams> platformParams, List<GameReactiveAssets> obstacles, int startGameX, int endGameX, LevelContentManager contentManager)
        {
            PlayerParams = new PlayerParams();
            actParams = actorParams;
            platParams = platformParams;
            Content = contentManager;
            Obstacles = obstacles;
            egX = endGameX;
            sgX = startGameX;
            x = PlayerParams.PosX = (int)(actParams.StartX * Core.ScaleX);
            y = PlayerParams.PosY = (int)(actParams.StartY * Core.ScaleY);
            Running = new List<Texture2D>();
            Jumping = new List<Texture2D>();
            Falling = new List<Texture2D>();
            CreateObjects();
            currentImage = Stand;
            y = PlayerParams.PosY = GetHeight(x);
        }

        /// <summary>
        /// Each call appends to the three animation lists, so it belongs in the constructor only.
        /// </summary>
        public void CreateObjects()
        {

            foreach (string imageInRunningImages in actParams.RunningImages)
            {
                Running.Add(Content.LoadTexture(imageInRunningImages));
            }

            foreach (string imageInFallImages in actParams.FallImages)
            {
                Falling.Add(Content.LoadTexture(imageInFallImages));
            }

            foreach (string imageInJumpImages in actParams.JumpImages)
            {
                Jumping.Add(Content.LoadTexture(imageInJumpImages));
            }

            Stand = Content.LoadTexture(actParams.StandImage);
        }

        /// <summary>
        /// While on stand, Draw keeps the standing image and skips all movement, hit and floor
        /// checks.
        /// </summary>
        public void PutOnStand()
        {
            isOnStand = true;
        }

        public void StartRun()
        {
            isOnStand = false;
        }

        /// <summary>
        /// Resetting to Stand means the standing sprite shows whenever movement is skipped, both
        /// before the first gesture and while on stand.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            currentImage = Stand;

            if (firstTime)
            {
                firstTime = false;
            }
            if (startGame && !isOnStand)
            {
                // Compares the previous frame's PosX with the scaled end; reaching it takes the
                // finish branch instead of moving.
                if (PlayerParams.PosX < (int)(egX * Core.ScaleX))
                {
                    frame++;
                    // Example: RefreshFrame 4 advances the animation on every fourth moving call;
                    // a value of 0 would throw DivideByZeroException.
                    if (frame % actParams.RefreshFrame == 0)
                    {
                        // All three indices advance together and each wraps at its own list
                        // length, so switching animations can start partway through a sequence.
                        curPos++;
                        jumpCurPos++;
                        fallCurPos++;
                        if (curPos == Running.Count)
                        {
                            curPos = 0;
                        }


                        if (jumpCurPos == Jumping.Count)
                        {
                            jumpCurPos = 0;
                        }

                        if (fallCurPos == Falling.Count)
                        {
                            fallCurPos = 0;
                        }

                    }

                    // After a drop the player falls at twice VerticalSpeed with the falling
                    // frames, and platforms and obstacles are no longer consulted; the 85% floor
                    // check below still runs this frame.
                    if (playerDropped)
                    {
                        y += (int)(actParams.VerticalSpeed * 2 * Core.ScaleY);
                        currentImage = Falling[fallCurPos];

                        // Pins y at 99% of the screen height and reports failure.
                        if (y > 0.99 * Core.DeviceY)
                        {
                            y = (int)(0.99 * Core.DeviceY);
                            if (LevelFailedEvent != null)
                            {
                                LevelFailedEvent();
                            }
                        }
                    }
                    else
                    {

                        currentImage = Running[curPos];
                        // top is the y that would seat the sprite on the platform under its
                        // horizontal middle; 0 means there is no platform there.
                        int top = GetHeight(x + (int)(currentImage.Width * Core.ScaleX * actParams.MutiplicationFactor / 2));
                        // The jump branch needs isStarted, so the gesture that starts the game
                        // never produces a jump: the first moving frame takes the ground branch,
                        // which clears tapEnable.
                        if (tapEnable && isStarted)
                        {
                            // A jump rises for tapScope frames, then glides down at half speed for
                            // another fallScope frames before control returns to the ground logic.
                            if (!fallAfterJump)
                            {
                                // Rising stops at 1.5% of the screen height, but tapScope still
                                // counts down, so the jump keeps its length.
                                if (y > (int)(0.015 * Core.DeviceY))
                                {
                                    y -= (int)(actParams.VerticalSpeed * Core.ScaleY);
                                    x += (int)(actParams.Speed * Core.ScaleX);
                                }
                                tapScope--;
                            }
                            else
                            {
                                y += (int)(actParams.VerticalSpeed * Core.ScaleY / 2);
                                x += (int)(actParams.Speed * Core.ScaleX);
                                fallScope--;
                            }
                            currentImage = Jumping[jumpCurPos];

                            // Worked case: TapScope 10, VerticalSpeed 8 and ScaleY 1 give 10
                            // frames up by 8 (80 px) and then 10 frames down by 4 (40 px), so the
                            // jump ends 40 px higher and the ground logic then settles y.
                            if (tapScope == 0)
                            {
                                fallAfterJump = true;
                            }
                            if (fallScope == 0)
                            {
                                tapEnable = false;
                            }
                        }
                        else
                        {
                            // The first moving frame lands here and cancels the jump requested by
                            // the starting gesture.
                            if (!isStarted)
                            {
                                isStarted = true;
                                tapEnable = false;
                            }
                            // On a platform, x advances and y moves down toward top by
                            // VerticalSpeed without overshooting; at or below top, y snaps up to
                            // it at once. Example: y 300, top 310 and speed 8 give 308, then 310.
                            // A computed top of 0 or less counts as no platform.
                            if (top > 0)
                            {
                                x += (int)(actParams.Speed * Core.ScaleX);
                                if (y < top)
                                {
                                    y += (int)(actParams.VerticalSpeed * Core.ScaleY);
                                    if (y > top)
                                    {
                                        y = top;
                                    }
                                }
                                else
                                {
                                    y = top;
                                }
                            }
                            else
                            {
                                GetNearestPlatform();
                                // When the next platform ahead is reachable, the player drops at
                                // normal speed while x stays unchanged.
                                if (IsNearestPlatformReachable())
                                {
                                    if (!tapEnable)
                                    {
                                        y += (int)(actParams.VerticalSpeed * Core.ScaleY);
                                        currentImage = Falling[fallCurPos];
                                    }

                                }
                                else
                                {
                                    // When it is unreachable, the player falls at twice
                                    // VerticalSpeed until 85% of the screen height, then y is
                                    // pinned exactly there and x moves to 0; the strict floor
                                    // check below does not fail on that exact value.
                                    currentImage = Falling[fallCurPos];
                                    if (y < (int)(Core.DeviceY - (Core.DeviceY * 0.15)))
                                    {
                                        y += (int)(actParams.VerticalSpeed * Core.ScaleY) * 2;
                                    }
                                    else
                                    {
                                        x = 0;
                                        y = (int)(Core.DeviceY - (Core.DeviceY * 0.15));
                                    }
                                }
                            }
                        }

                       // The hit test uses PlayerParams, that is, the previous frame's box, and
                       // only the first overlapping obstacle in list order is handled.
                       var hit =  GetHit();
                        if (hit != null)
                        {
                            switch (hit.ObParams.Behavior)
                            {
                                // A kill stops the game before raising failure; Points and Life
                                // both just call InitiateInvisible on the obstacle, and any other
                                // behavior is ignored.
                                case ObstacleBehavior.Kill:
                                    hit.SetActorKilled();
                                    startGame = false;
                                    if(LevelFailedEvent !=null)
                                    {
                                        LevelFailedEvent();
                                    }
                                    
                                    break;
                                case ObstacleBehavior.Points:
                                    hit.InitiateInvisible();
                                    break;
                                case ObstacleBehavior.Life:
                                    hit.InitiateInvisible();
                                    break;
                            }
                        }
                        // With non-overlapping platforms, the right-hand result is the platform
                        // underfoot when there is one, otherwise the next one ahead.
                        PlatformParams nearestPlatformLeft = GetNearestPlatformAtLeft();
                        PlatformParams nearestPlatformRight = GetNearestPlatformAtRight();

                        // Drop happens when a platform lies behind, nothing is under the scaled
                        // middle, and a next platform's top is above the player's feet. This
                        // reads the previous frame's PosY and Height.
                        if (nearestPlatformLeft != null && nearestPlatformRight != null && GetHeight(x + (int)(currentImage.Width * Core.ScaleX * actParams.MutiplicationFactor / 2)) == 0 && (int)(nearestPlatformRight.StartY * Core.ScaleY) < (this.PlayerParams.PosY + this.PlayerParams.Height))
                        {
                            playerDropped = true;
                        }


                    }

                }
                else
                {
                    // startGame is cleared only when a handler is attached, so without one this
                    // branch runs again on every call.
                    if (LevelFinishedEvent != null)
                    {
                        startGame = false;
                        LevelFinishedEvent();
                    }

                }



                // The floor sits at 85% of the screen height, and crossing it fails the level; for
                // example, DeviceY 1080 gives a floor at 918. The check runs on every moving
                // frame, drops included.
                if (y > (int)(Core.DeviceY - (Core.DeviceY * 0.15)))
                {
                    y = (int)(Core.DeviceY - (Core.DeviceY * 0.15));
                    if(LevelFailedEvent != null)
                    {
                        startGame = false;
                        LevelFailedEvent();
                    }
                    
                }
            }
            
            // These values are what the next frame's queries and GetHit read; the drawn rectangle
            // uses the same scaled size.
            PlayerParams.PosX = x;
            PlayerParams.PosY = y;
            PlayerParams.Width = (int)(currentImage.Width * actParams.MutiplicationFactor * Core.ScaleX);
            PlayerParams.Height = (int)(currentImage.Height * actParams.MutiplicationFactor * Core.ScaleY);
            spriteBatch.Draw(currentImage, new Rectangle(PlayerParams.PosX, PlayerParams.PosY, (int)(currentImage.Width * actParams.MutiplicationFactor * Core.ScaleX), (int)(currentImage.Height * (Core.ScaleY) * actParams.MutiplicationFactor)), Color.White);
        }

        /// <summary>
        /// A Tap starts a jump of TapScope rise frames and TapScope glide frames, and DragComplete
        /// doubles both. Either gesture sets startGame, a gesture during a jump does not restart
        /// it, and other gesture types are ignored.
        /// </summary>
        public void Update(GestureType gesture)
        {

            if (gesture == GestureType.Tap)
            {
                startGame = true;
                if (!tapEnable)
                {
                    tapEnable = true;
                    tapScope = fallScope = actParams.TapScope;
                    fallAfterJump = false;
                }
            }
            else if (gesture == GestureType.DragComplete)
            {
                startGame=true;
                if (!tapEnable)
                {
                    tapEnable = true;
                    tapScope = fallScope = actParams.TapScope*2;
                    fallAfterJump = false;
                }
            }

        }

        /// <summary>
        /// Matches every platform whose scaled span overlaps the window from x minus half the
        /// sprite width to x plus the full width, and returns that platform's top minus the scaled
        /// sprite height. When several match, the last in the list wins; when none match, the
        /// result is 0. Example: StartY 500, ScaleY 1, image height 64 and MutiplicationFactor 1
        /// give 436.
        /// </summary>
        public int GetHeight(int x)
        {
            int height = 0;

            foreach (PlatformParams platform_iterator in platParams)
            {
                if ((x + (currentImage.Width * Core.ScaleX * actParams.MutiplicationFactor) >= (int)(platform_iterator.StartX * Core.ScaleX))
                    && (x - ((currentImage.Width * Core.ScaleX * actParams.MutiplicationFactor) / 2) <= (int)((platform_iterator.StartX + platform_iterator.Width) * Core.ScaleX)))
                {
                    // the below multiply factor tells how much we need to elevate the player above the ground.
                    // i.e. we could have placed the player exact on the ground, but placing a multiplied height gives us the possibility to add effects to spawn from underground.
                    height = (int)(platform_iterator.StartY * Core.ScaleY) - (int)(Core.ScaleY * currentImage.Height * actParams.MutiplicationFactor * elevationFactor);
                }
            }

            return height;
        }

        /// <summary>
        /// Returns false when no platform starts ahead. Otherwise it is true unless that platform
        /// begins within 25 screen pixels plus the player width and the player's vertical middle is
        /// already below its top. Example: PosX 100, Width 50 and a start of 160 leave a gap of 60,
        /// under 75; with PosY 400 and Height 60 the middle is at 430, below a top of 420, so the
        /// result is false.
        /// </summary>
        bool IsNearestPlatformReachable()
        {
            bool isReachable = true;
            PlatformParams plat = GetNearestPlatform();
            //nothing ahead
            if (plat == null)
            {
                return false;
            }
            if ((int)(plat.StartX * Core.ScaleX - PlayerParams.PosX) < 25 + PlayerParams.Width)
            {
                if ((PlayerParams.PosY + (PlayerParams.Height / 2)) > (int)(plat.StartY * Core.ScaleY))
                {
                    isReachable = false;
                }
            }
            return isReachable;
        }

        /// <summary>
        /// Picks the platform whose scaled start is the smallest positive distance ahead of PosX
        /// and skips platforms starting at or behind it. A distance of 0 marks none found yet,
        /// since only positive distances are stored; ties keep the first in the list.
        /// </summary>
        PlatformParams GetNearestPlatform()
        {
            PlatformParams nPlat = null;
            int nPlatDist = 0;
            foreach (PlatformParams plat_it in platParams)
            {
                int platDist = (int)(plat_it.StartX * Core.ScaleX) - PlayerParams.PosX;
                if (platDist > 0)
                {
                    if (nPlatDist == 0)
                    {
                        nPlatDist = platDist;
                        nPlat = plat_it;
                    }
                    else if (nPlatDist > platDist)
                    {
                        nPlatDist = platDist;
                        nPlat = plat_it;
                    }
                }
            }
            return nPlat;
        }

        /// <summary>
        /// Both boxes keep their top-left corner and lose 30% of their width and height, so only
        /// overlap in the upper-left 70% of each counts; for example, a 100 by 60 player box
        /// becomes 70 by 42. The obstacle's CurrentX and CurrentY are used as they are, while its
        /// width and height are scaled. Returns the first hit in list order, or null.
        /// </summary>
        GameReactiveAssets GetHit()
        {
            if (Obstacles == null)
            {
                return null;
            }
            Rectangle actorRec = new Rectangle();
            actorRec.X = PlayerParams.PosX;
            actorRec.Y = PlayerParams.PosY;
            actorRec.Width = (int)(PlayerParams.Width - (0.3 * PlayerParams.Width));
            actorRec.Height = (int)(PlayerParams.Height - (0.3 * PlayerParams.Height));

            foreach(GameReactiveAssets asset_it in Obstacles)
            {
                Rectangle rect = new Rectangle();
                rect.X = asset_it.CurrentX;
                rect.Y = asset_it.CurrentY;
                rect.Width = (int)((asset_it.ObParams.Width * Core.ScaleX) - (0.3*asset_it.ObParams.Width*Core.ScaleX));
                rect.Height = (int)((asset_it.ObParams.Height * Core.ScaleY) - (0.3*asset_it.ObParams.Height*Core.ScaleY));

                if(rect.Intersects(actorRec))
                {
                    return asset_it;
                }

            }

            return null;
        }


        /// <summary>
        /// Nearest platform that ends before PosX, measured from its end; ties keep the first
        /// found.
        /// </summary>
        public PlatformParams GetNearestPlatformAtLeft()
        {
            PlatformParams result = null;
            int nDistance = 0;
            foreach (PlatformParams plat_iterator in platParams)
            {

                {
                    // If the platform is at left(x position of platform is lesser than the actors x) and it is not underneath him.
                    if ((int)(plat_iterator.StartX * Core.ScaleX) + (int)(plat_iterator.Width * Core.ScaleX) < PlayerParams.PosX)
                    {
                        // Calculate the distance since it is at left the result will not be negative with this formulae, i.e. this logic needs to be revised if running to left
                        int distance = PlayerParams.PosX - (int)((plat_iterator.StartX + plat_iterator.Width) * Core.ScaleX);
                        if (nDistance == 0)
                        {
                            nDistance = distance;
                            result = plat_iterator;
                        }
                        else
                        {
                            if (distance < nDistance)
                            {
                                nDistance = distance;
                                result = plat_iterator;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Nearest platform by end distance among those ending right of PosX; ties keep the first
        /// found.
        /// </summary>
        public PlatformParams GetNearestPlatformAtRight()
        {
            PlatformParams result = null;
            int nDistance = 0;
            foreach (PlatformParams plat_iterator in platParams)
            {

                {
                    // If the platform ends to the right of the actor (underneath him or ahead of him).
                    if ((int)((plat_iterator.StartX + plat_iterator.Width) * Core.ScaleX) > PlayerParams.PosX)
                    {
                        // Distance from the actor to the right end of the platform, always positive here.
                        int distance = (int)(Core.ScaleX * (plat_iterator.StartX + plat_iterator.Width)) - PlayerParams.PosX;
                        if (nDistance == 0)
                        {
                            nDistance = distance;
                            result = plat_iterator;
                        }
                        else
                        {
                            if (distance < nDistance)
                            {
                                nDistance = distance;
                                result = plat_iterator;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True when the computed top of the platform under the player equals the player's Y.
        /// </summary>
        public bool IsPlayerOnPlatform()
        {
            // Uses a window of one PlayerParams width on each side of x, and the last matching
            // platform sets posY. With no match posY stays 0, so a PosY of 0 also returns true;
            // otherwise only an exact match counts.
            bool isOnPlatform = false;
            int posY = 0;
            foreach (PlatformParams plat_it in platParams)
            {
                if ((x + PlayerParams.Width >= (int)(Core.ScaleX * plat_it.StartX)) &&
                (x - PlayerParams.Width <= (int)((plat_it.StartX + plat_it.Width) * Core.ScaleX)))
                {
                    // the below multiply factor tells how much we need to elevate the player above the ground.
                    // i.e. we could have placed the player exact on the ground, but placing a multiplied height gives us the possibility to add effects to spawn from underground.
                    posY = (int)(plat_it.StartY * Core.ScaleY) - (PlayerParams.Height * elevationFactor);
                }
            }

            if (posY == PlayerParams.PosY)
            {
                isOnPlatform = true;
            }

            return isOnPlatform;
        }

    }
}
