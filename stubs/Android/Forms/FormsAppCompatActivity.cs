// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity: loads the Forms application into the activity,
// inflates the toolbar layout, shows the current page through its renderer, keeps the open page dialogs, and passes
// the activity's lifecycle to the application; the root page is laid out to the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>An open alert, action sheet or prompt of a page, answered by one of its buttons.</summary>
    public sealed class PlatformDialog
    {
        private readonly Action<string, string> _answer;
        private readonly Action<PlatformDialog> _close;

        internal PlatformDialog(string title, string message, IEnumerable<string> buttons, bool takesText, string text,
            Action<string, string> answer, Action<PlatformDialog> close)
        {
            Title = title;
            Message = message;
            Buttons = buttons.Where(b => b != null).ToList();
            TakesText = takesText;
            Text = text;
            _answer = answer;
            _close = close;
        }

        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }

        /// <summary>A prompt: its accept button takes the text typed.</summary>
        public bool TakesText { get; }

        public string Text { get; }

        public void Answer(string button, string text = null)
        {
            if (!Buttons.Contains(button))
                throw new ArgumentException($"The dialog has no button '{button}'", nameof(button));
            _close(this);
            _answer(button, text);
        }
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private readonly List<PlatformDialog> _dialogs = new List<PlatformDialog>();
        private readonly HashSet<Page> _watched = new HashSet<Page>();
        private Xamarin.Forms.Application _application;
        private ViewGroup _content;
        private IVisualElementRenderer _pageRenderer;
        private bool _started;
        private bool _applicationStarted;
        private bool _paused;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        /// <summary>The bar inflated from ToolbarResource, null before LoadApplication.</summary>
        public AView Toolbar { get; private set; }

        /// <summary>The page on screen: the top modal page, else the innermost current page of the main page.</summary>
        public Page CurrentPage { get; private set; }

        public IReadOnlyList<PlatformDialog> Dialogs
        {
            get
            {
                lock (_dialogs)
                    return _dialogs.ToList();
            }
        }

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            if (!Forms.IsInitialized)
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before LoadApplication.");
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Xamarin.Forms.Application.SetCurrentApplication(application);
            if (Toolbar == null && ToolbarResource != 0)
                Toolbar = LayoutInflater.From(this).Inflate(ToolbarResource, Window.DecorView);
            if (_content == null)
            {
                _content = new ViewGroup(this);
                Window.DecorView.AddView(_content);
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, a) =>
                    Open(page, a.Title, a.Message, new[] { a.Accept, a.Cancel }, false, null, (b, _) => a.SetResult(b == a.Accept && a.Accept != null)));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, a) =>
                    Open(page, a.Title, null, new[] { a.Destruction }.Concat(a.Buttons).Concat(new[] { a.Cancel }), false, null, (b, _) => a.SetResult(b)));
                MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, a) =>
                    Open(page, a.Title, a.Message, new[] { a.Accept, a.Cancel }, true, a.InitialValue, (b, t) => a.SetResult(b == a.Cancel ? null : t ?? string.Empty)));
            }
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage))
                    UpdateCurrentPage();
            };
            application.ModalPushed += (s, e) => UpdateCurrentPage();
            application.ModalPopped += (s, e) => UpdateCurrentPage();
            UpdateCurrentPage();
            if (_started)
                StartApplication();
        }

        /// <summary>The back key goes to the top modal page, else to the main page; unhandled, it finishes the activity.</summary>
        public override void OnBackPressed()
        {
            var main = _application?.MainPage;
            var page = main?.Navigation.ModalStack.LastOrDefault() ?? main;
            if (page?.SendBackButtonPressed() ?? false)
                return;
            base.OnBackPressed();
        }

        protected override void OnStart()
        {
            base.OnStart();
            _started = true;
            StartApplication();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_paused)
                _application?.SendResume();
            _paused = false;
        }

        protected override void OnPause()
        {
            _paused = true;
            _application?.SendSleep();
            base.OnPause();
        }

        private void StartApplication()
        {
            if (_application == null || _applicationStarted)
                return;
            _applicationStarted = true;
            _application.SendStart();
        }

        private bool Shows(Element page)
        {
            while (page?.Parent != null)
                page = page.Parent;
            return page == _application;
        }

        /// <summary>Keeps a dialog of a page of this activity's application.</summary>
        private void Open(Page page, string title, string message, IEnumerable<string> buttons, bool takesText, string text, Action<string, string> answer)
        {
            if (!Shows(page))
                return;
            var dialog = new PlatformDialog(title, message, buttons, takesText, text, answer, d =>
            {
                lock (_dialogs)
                    _dialogs.Remove(d);
            });
            lock (_dialogs)
                _dialogs.Add(dialog);
        }

        private void UpdateCurrentPage()
        {
            var page = _application.MainPage;
            var modal = page?.Navigation.ModalStack.LastOrDefault();
            page = modal ?? page;
            // As the platform does, the root page fills the screen (so views get their sizes).
            page?.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));
            while (page != null)
            {
                Watch(page);
                var inner = page switch
                {
                    NavigationPage n => n.CurrentPage,
                    FlyoutPage f => f.IsPresented ? f.Flyout : f.Detail,
                    TabbedPage t => t.CurrentPage,
                    _ => null
                };
                if (inner == null)
                    break;
                page = inner;
            }
            if (page == CurrentPage)
                return;
            if (_pageRenderer != null)
            {
                _content.RemoveView(_pageRenderer.View);
                _pageRenderer.Dispose();
                _pageRenderer = null;
            }
            CurrentPage = page;
            if (page != null)
            {
                _pageRenderer = Platform.GetRenderer(page) ?? Platform.CreateRendererWithContext(page, this);
                _content.AddView(_pageRenderer.View);
            }
        }

        private void Watch(Page page)
        {
            if (page is NavigationPage || page is FlyoutPage || page is TabbedPage)
                if (_watched.Add(page))
                    page.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == NavigationPage.CurrentPageProperty.PropertyName || e.PropertyName == nameof(FlyoutPage.Detail)
                            || e.PropertyName == nameof(FlyoutPage.IsPresented) || e.PropertyName == nameof(TabbedPage.CurrentPage))
                            UpdateCurrentPage();
                    };
        }
    }
}
