// Stand-in for MonoGame's Android host: the activity base and the game's view. On a phone the
// game's view is the surface that the game draws on; here the game draws in its own DesktopGL
// window, and the view only carries the game into the activity's layout.
using Android.App;
using Android.Content;
using Android.Views;

namespace Microsoft.Xna.Framework
{
    public class AndroidGameActivity : Activity
    {
        /// <summary>
        /// Once the game's view is shown, the mouse on the game's window stands for the touch screen.
        /// </summary>
        public override void SetContentView(View view)
        {
            base.SetContentView(view);
            GameView gameView = FindGameView(view);
            if (gameView != null)
            {
                gameView.Game.Components.Add(new MouseTouch(gameView.Game));
            }
        }

        private static GameView FindGameView(View view)
        {
            if (view is GameView)
            {
                return (GameView)view;
            }
            ViewGroup group = view as ViewGroup;
            for (int i = 0; group != null && i < group.ChildCount; i++)
            {
                GameView found = FindGameView(group.GetChildAt(i));
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The view that MonoGame's Android host puts in the game's services; DesktopGL has none, so
    /// the game registers this one.
    /// </summary>
    public class GameView : View
    {
        public GameView(Game game)
            : base(null)
        {
            Game = game;
        }

        public Game Game { get; private set; }
    }
}

// Imported by Menu.cs; gone from MonoGame 3.8, and nothing is used from it.
namespace Microsoft.Xna.Framework.GamerServices
{
}
