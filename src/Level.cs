/*
 * Builds and runs one level from LevelParams. It gives the level its own LevelContentManager on
 * the shared content root, wraps each obstacle in GameReactiveAssets, loads platform and
 * background textures, and creates the Actor with the platforms, assets and level X bounds.
 * Obstacle score and reaction events are relayed out through Level's own events. Draw paints
 * platforms, visible obstacles, then the actor; Update passes the gesture to the actor;
 * UnloadContent detaches the relays and unloads this level's content.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework;

namespace Calleza
{
    internal class Level
    {
        #region Private Member Variables

        private List<Texture2D> platforms;
        /// <summary>
        /// Null when the level has no obstacle list, and passed to Actor as is.
        /// </summary>
        private List<GameReactiveAssets> rassets;
        private LevelContentManager Content;

        #endregion
        #region Public Member Variables

        public LevelParams lParams { get; set; }
        public Texture2D BackGround { get; set; }
        public Actor Actor { get; set; }

        #endregion
        #region Delegates & Events

        public event UpdateScoreDelegate UpdateScoreEvent;
        public event ReactionDelegate ReactionEvent;

        #endregion
        #region Constructors & Functions

        public Level(LevelParams levelParams, ContentManager contentManager)
        {
            lParams = levelParams;
            // A separate manager lets Unload release only this level's assets.
            Content = new LevelContentManager(contentManager.ServiceProvider, contentManager.RootDirectory);
            platforms = new List<Texture2D>();
            if (lParams.Obstacles != null)
            {
                rassets = new List<GameReactiveAssets>();
            }
            if (rassets != null)
            {
                foreach (var x in lParams.Obstacles)
                {
                    rassets.Add(new GameReactiveAssets(x, Content));
                }

                // These subscriptions are removed in UnloadContent.
                foreach (var x in rassets)
                {
                    x.UpdateScoreEvent += G_UpdateScoreEvent;
                    x.reactionEvent += G_reactionEvent;
                }
            }
            CreatePlatformObjects();
            Actor = new Actor(lParams.ActorParams, lParams.Platforms, rassets, lParams.StartLevelX,levelParams.EndLevelX,Content);
        }

        void G_reactionEvent(ActorReactions reaction)
        {
            if (ReactionEvent != null)
            {
                ReactionEvent(reaction);
            }
        }

        void G_UpdateScoreEvent(int points)
        {
            if (UpdateScoreEvent != null)
            {
                UpdateScoreEvent(points);
            }
        }

        public void UnloadContent()
        {
            if (rassets != null)
            {
                foreach (var x in rassets)
                {
                    x.UpdateScoreEvent -= G_UpdateScoreEvent;
                    x.reactionEvent -= G_reactionEvent;
                }
            }
            Content.Unload();
        }

        private void CreatePlatformObjects()
        {
            // Textures are added in platform order, and Draw relies on that index alignment.
            for (int x = 0; x < lParams.Platforms.Count; x++)
            {
                platforms.Add(Content.LoadTexture(lParams.Platforms[x].Image));
            }
            BackGround = Content.LoadTexture(lParams.BackGroundImage);
        }
        #endregion

        #region Main Methods

        public void Draw(SpriteBatch spriteBatch)
        {
            for (int x = 0; x < platforms.Count; x++)
            {
                spriteBatch.Draw(platforms[x], new Rectangle((int)(lParams.Platforms[x].StartX * Core.ScaleX), (int)(lParams.Platforms[x].StartY * Core.ScaleY), (int)(lParams.Platforms[x].Width * Core.ScaleX), (int)(lParams.Platforms[x].Height * Core.ScaleY)), Color.White);
            }

            if (lParams.Obstacles != null)
            {
                // One asset was made per obstacle in order, so index x matches in both lists.
                for (int x = 0; x < lParams.Obstacles.Count; x++)
                {
                    if (rassets[x].ObParams.Visible)
                    {
                        rassets[x].Draw(spriteBatch);
                    }
                }
            }
            // Drawn last so the actor appears over platforms and obstacles.
            Actor.Draw(spriteBatch);
        }

        public void Update(GestureType type)
        {
            Actor.Update(type);
        }
    }
    #endregion
}
