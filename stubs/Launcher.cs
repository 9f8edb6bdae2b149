// Stand-in for Android's launcher: it creates the activity marked MainLauncher and calls its
// OnCreate, as the system does when the app's icon is tapped; there is no saved state on a first
// start.
using System;
using System.Linq;
using System.Reflection;
using Android.App;

static class Launcher
{
    static void Main()
    {
        Type main = typeof(Launcher).Assembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>() != null && t.GetCustomAttribute<ActivityAttribute>().MainLauncher);
        Activity activity = (Activity)Activator.CreateInstance(main);
        activity.PerformCreate(null);
    }
}
