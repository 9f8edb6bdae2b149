// Stand-in for the touch screen: DesktopGL passes no touch to TouchPanel, so the left mouse button
// on the game's window is handed to TouchPanel as one finger's presses, moves and releases, and
// TouchPanel's own recognizer makes the gestures from them.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Input.Touch;

namespace Microsoft.Xna.Framework
{
    public class MouseTouch : GameComponent
    {
        private static readonly MethodInfo addEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null);

        private bool pressed;
        private int touchId;
        private Vector2 last;

        public MouseTouch(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// SDL's own mouse state relative to the window; MonoGame's Mouse.GetState keeps the
        /// position of the last button change under Xvfb, so drags would never move.
        /// </summary>
        [DllImport("libSDL2-2.0.so.0")]
        private static extern uint SDL_GetMouseState(out int x, out int y);

        public override void Update(GameTime gameTime)
        {
            int x, y;
            bool down = (SDL_GetMouseState(out x, out y) & 1) != 0;
            Vector2 position = new Vector2(x, y);
            if (down && !pressed)
            {
                touchId++;
                AddEvent(TouchLocationState.Pressed, position);
            }
            else if (down && position != last)
            {
                AddEvent(TouchLocationState.Moved, position);
            }
            else if (!down && pressed)
            {
                AddEvent(TouchLocationState.Released, position);
            }
            pressed = down;
            last = position;
        }

        private void AddEvent(TouchLocationState state, Vector2 position)
        {
            addEvent.Invoke(null, new object[] { touchId, state, position });
        }
    }
}
