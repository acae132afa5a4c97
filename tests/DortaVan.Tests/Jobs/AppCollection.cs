using System;
using System.Runtime.CompilerServices;
using DortaVan.Droid;
using Xunit;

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
