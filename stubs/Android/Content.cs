// Stand-in for the Android host's Android.Content and Android.Content.PM: the context and the
// activity attribute's values.
using System;

namespace Android.Content
{
    public class Context
    {
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple,
        SingleTop,
        SingleTask,
        SingleInstance
    }

    public enum ScreenOrientation
    {
        Unspecified,
        Landscape,
        Portrait
    }

    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenSize = 0x400
    }
}
