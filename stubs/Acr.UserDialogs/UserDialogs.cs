// Stands in for Acr.UserDialogs' UserDialogs: each dialog is shown through the top page's DisplayAlert,
// DisplayActionSheet or DisplayPromptAsync, which the platform (here the host) answers.
using System;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs.Infrastructure;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogsImpl();

        /// <summary>
        /// Android's start-up call (DortaVan.Droid passes its activity). The dialogs go through Xamarin.Forms pages,
        /// not through the activity, so a new instance is all this sets up.
        /// </summary>
        public static void Init(object activity) => Instance = new UserDialogsImpl();
    }

    public class UserDialogsImpl : IUserDialogs
    {
        private const string DefaultOk = "OK";
        private const string DefaultCancel = "Cancel";

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
            => Show(page => page.DisplayAlert(title, message, okText ?? DefaultOk));

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
            => Show(page => page.DisplayAlert(title, message, okText ?? DefaultOk, cancelText ?? DefaultCancel));

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
            => Show(page => page.DisplayActionSheet(title, cancel, destructive, buttons));

        public async Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null)
        {
            var keyboard = config.InputType == InputType.Name ? Keyboard.Create(KeyboardFlags.CapitalizeWord) : Keyboard.Default;
            // DisplayPromptAsync answers null when the user cancels.
            var text = await Show(page => page.DisplayPromptAsync(config.Title, null, config.OkText ?? DefaultOk, DefaultCancel,
                keyboard: keyboard, initialValue: config.Text ?? string.Empty));
            return new PromptResult(text != null, text);
        }

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true)
        {
            // No caller passes a cancel action, so the dialog offers none.
            var dialog = new ProgressDialog(title);
            if (show)
            {
                dialog.Show();
            }

            return dialog;
        }

        /// <summary>A toast is a short-lived message: shown beside the loading states until its timer ends.</summary>
        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            var toast = new ProgressDialog(title);
            toast.Show();
            Task.Delay(dismissTimer ?? TimeSpan.FromSeconds(3)).ContinueWith(_ => toast.Hide());
            return toast;
        }

        private static Task<T> Show<T>(Func<Page, Task<T>> display)
            => Device.InvokeOnMainThreadAsync(() => display(DialogPage.Current
                ?? throw new InvalidOperationException("No page is shown to hold the dialog.")));

        private static Task Show(Func<Page, Task> display)
            => Device.InvokeOnMainThreadAsync(() => display(DialogPage.Current
                ?? throw new InvalidOperationException("No page is shown to hold the dialog.")));

        private sealed class ProgressDialog : IProgressDialog
        {
            private string _title;

            public ProgressDialog(string title) => _title = title;

            /// <summary>A new title of an open loading state is shown at once.</summary>
            public string Title
            {
                get => _title;
                set
                {
                    _title = value;
                    if (IsShowing)
                    {
                        DialogPage.OnLoadingTitleChanged();
                    }
                }
            }
            public bool IsShowing { get; private set; }

            public void Show()
            {
                if (!IsShowing)
                {
                    IsShowing = true;
                    DialogPage.AddLoading(this);
                }
            }

            public void Hide()
            {
                if (IsShowing)
                {
                    IsShowing = false;
                    DialogPage.RemoveLoading(this);
                }
            }

            public void Dispose() => Hide();
        }
    }
}
