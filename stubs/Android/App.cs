// Stand-in for the Android host's Android.App: an activity with its launch attribute. There is no
// Android here; Launcher.cs plays the system's part in starting the activity.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        /// <summary>
        /// What the system calls when it creates the activity; Launcher.cs calls it here.
        /// </summary>
        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void SetContentView(View view)
        {
        }
    }

    /// <summary>
    /// Only read by Launcher.cs, to find the MainLauncher activity; the rest describe the activity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }
}
