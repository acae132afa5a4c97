// Stands in for Acr.UserDialogs.Infrastructure: where the dialogs are shown, and the loading states
// now open (the platform, here the host, shows them).
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Acr.UserDialogs.Infrastructure
{
    public static class DialogPage
    {
        private static readonly List<IProgressDialog> OpenLoadings = new List<IProgressDialog>();

        /// <summary>Raised when a loading state opens or closes.</summary>
        public static event EventHandler LoadingChanged;

        /// <summary>The top page: the last modal page, else the main page's current page.</summary>
        public static Page Current
        {
            get
            {
                var main = Application.Current?.MainPage;
                var modal = main?.Navigation.ModalStack.LastOrDefault();
                var page = modal ?? main;
                return (page as NavigationPage)?.CurrentPage ?? page;
            }
        }

        /// <summary>Titles of the loading states now open, oldest first.</summary>
        public static IReadOnlyList<string> Loading
        {
            get
            {
                lock (OpenLoadings)
                {
                    return OpenLoadings.Select(l => l.Title).ToList();
                }
            }
        }

        internal static void AddLoading(IProgressDialog dialog)
        {
            lock (OpenLoadings)
            {
                OpenLoadings.Add(dialog);
            }

            LoadingChanged?.Invoke(null, EventArgs.Empty);
        }

        internal static void OnLoadingTitleChanged() => LoadingChanged?.Invoke(null, EventArgs.Empty);

        internal static void RemoveLoading(IProgressDialog dialog)
        {
            lock (OpenLoadings)
            {
                OpenLoadings.Remove(dialog);
            }

            LoadingChanged?.Invoke(null, EventArgs.Empty);
        }
    }
}
