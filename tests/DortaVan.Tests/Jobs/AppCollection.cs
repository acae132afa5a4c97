using System;
using System.Runtime.CompilerServices;
using DortaVan.Droid;
using Xunit;

// The tests share process-wide state beyond the app (the settings in Preferences, the UDS link's static state, NLog's
// configuration): they run one test class at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DortaVan.Tests.Jobs
{
    /// <summary>
    /// Tests that start the app share its process-wide state (Xamarin.Forms, the container, the main looper, the data
    /// folder): they run in this collection, one at a time and apart from all other tests.
    /// </summary>
    [CollectionDefinition("App", DisableParallelization = true)]
    public class AppCollection
    {
        /// <summary>
        /// On a phone the app's assembly is loaded before Xamarin.Forms first scans the loaded assemblies (Forms.Init,
        /// DependencyService); so it is here, whichever test calls Forms.Init first.
        /// </summary>
        [ModuleInitializer]
        internal static void LoadApp() => GC.KeepAlive(typeof(MainActivity).Assembly);
    }
}
