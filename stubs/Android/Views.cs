// Stand-in for the Android host's Android.Views: a view keeps its position and its children; nothing
// is drawn by it (the game draws itself in its own window).
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public class View
    {
        public View(Context context)
        {
        }

        public float X { get; private set; }
        public float Y { get; private set; }

        public void SetX(float x)
        {
            X = x;
        }

        public void SetY(float y)
        {
            Y = y;
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context)
            : base(context)
        {
        }

        public int ChildCount
        {
            get { return children.Count; }
        }

        public View GetChildAt(int index)
        {
            return children[index];
        }

        public void AddView(View child)
        {
            children.Add(child);
        }
    }

    [Flags]
    public enum GravityFlags
    {
        Top = 0x30,
        Bottom = 0x50,
        CenterHorizontal = 0x01,
        CenterVertical = 0x10,
        Center = 0x11
    }
}
