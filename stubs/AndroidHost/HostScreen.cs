// Stands in for the phone's screen and touch input: shows the activity's current page as numbered text (bar, toolbar
// items, side menu, page content, open dialogs, loading state, what the system UI showed) and takes taps, typing,
// the back key and dialog answers. Tests drive it directly; Program is a console shell around it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using Application = Android.App.Application;

namespace AndroidHost
{
    public sealed class HostScreen : ISystemUi
    {
        private readonly FormsAppCompatActivity _activity;
        private readonly List<string> _notices = new List<string>();
        private readonly List<string> _errors = new List<string>();
        private List<Item> _items = new List<Item>();
        private (string Title, TaskCompletionSource<string> Answer)? _pick;

        public HostScreen(FormsAppCompatActivity activity)
        {
            _activity = activity;
            SystemUi.Host = this;
            Looper.MainLooper.UnhandledException += ex => Add(_errors, ex.GetType().Name + ": " + ex.Message);
            activity.Finished += (s, e) => Closed = true;
            Android.OS.Process.End = () => Closed = true;
        }

        /// <summary>True once the app finished its activity or ended its process.</summary>
        public bool Closed { get; private set; }

        /// <summary>The numbered elements of the last Render, "kind: text" each, number = index + 1.</summary>
        public IReadOnlyList<string> Elements => _items.Select(i => i.Text).ToList();

        public void Show(string text) => Add(_notices, text);

        public Task<string> PickFileAsync(string title)
        {
            var answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (_notices)
                _pick = (title, answer);
            return answer.Task;
        }

        /// <summary>The screen as text; numbers the elements that tap and type address.</summary>
        public string Render() => Looper.MainLooper.Invoke(() =>
        {
            var items = new List<Item>();
            var text = new StringBuilder();
            var page = _activity.CurrentPage;
            text.AppendLine($"== {page?.Title ?? page?.GetType().Name ?? "(no page)"}{(page?.IsBusy == true ? " (busy)" : "")}");
            foreach (var loading in Acr.UserDialogs.Infrastructure.DialogPage.Loading)
                text.AppendLine($"   loading: {loading}");
            if (_activity.Toolbar != null)
                WalkBar(_activity.Toolbar, items, text);
            foreach (var toolbarItem in page?.ToolbarItems ?? Enumerable.Empty<ToolbarItem>())
                Number(items, text, 0, "toolbar", toolbarItem.Text, () => ((IMenuItemController)toolbarItem).Activate());
            if (page is SlideOverKit.MenuContainerPage menuPage && menuPage.SlideMenu?.IsShown == true)
            {
                text.AppendLine("   -- side menu");
                Walk(menuPage.SlideMenu, items, text, 1);
                text.AppendLine("   --");
            }
            if (page != null)
                Walk(page, items, text, 0);
            foreach (var dialog in _activity.Dialogs)
                text.AppendLine($"   [dialog] {dialog.Title} {dialog.Message}{(dialog.TakesText ? " (answer with text)" : "")}: " +
                    string.Join(" | ", dialog.Buttons));
            lock (_notices)
            {
                if (_pick != null)
                    text.AppendLine($"   [file picker] {_pick.Value.Title}: answer with a path, or cancel");
                foreach (var line in _notices.Concat(_errors.Select(e => "error: " + e)))
                    text.AppendLine("   (" + line + ")");
                _notices.Clear();
            }
            if (Closed)
                text.AppendLine("   (app closed)");
            _items = items;
            return text.ToString();
        });

        /// <summary>The number of the first element whose text contains the given text, 0 when none (from the last Render).</summary>
        public int Find(string text) => _items.FindIndex(i => i.Text.Contains(text, StringComparison.OrdinalIgnoreCase)) + 1;

        public void Tap(int number)
        {
            var tap = Get(number).Tap ?? throw new InvalidOperationException($"[{number}] cannot be tapped");
            Looper.MainLooper.Invoke(tap);
        }

        public void Type(int number, string text)
        {
            var type = Get(number).Type ?? throw new InvalidOperationException($"[{number}] takes no text");
            Looper.MainLooper.Invoke(() => type(text));
        }

        /// <summary>The back key: cancels an open dialog, else goes to the activity.</summary>
        public void Back() => Looper.MainLooper.Invoke(() =>
        {
            var dialog = _activity.Dialogs.LastOrDefault();
            if (dialog != null)
                dialog.Answer(dialog.Buttons.Last());
            else if (!AnswerPick("cancel"))
                _activity.OnBackPressed();
        });

        /// <summary>Answers the open file picker with a path (or "cancel"), else the last dialog by a button's text or number.</summary>
        public void Answer(string button, string text = null) => Looper.MainLooper.Invoke(() =>
        {
            if (AnswerPick(button))
                return;
            var dialog = _activity.Dialogs.LastOrDefault() ?? throw new InvalidOperationException("No dialog is open");
            var chosen = int.TryParse(button, out var n) && n >= 1 && n <= dialog.Buttons.Count ? dialog.Buttons[n - 1] : button;
            dialog.Answer(dialog.Buttons.FirstOrDefault(b => string.Equals(b, chosen, StringComparison.OrdinalIgnoreCase)) ?? chosen, text);
        });

        /// <summary>Waits until the condition holds on a fresh Render (true) or the time is up (false).</summary>
        public bool WaitFor(Func<string, bool> condition, TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(10));
            do
            {
                if (condition(Render()))
                    return true;
                Thread.Sleep(50);
            } while (DateTime.UtcNow < end);
            return false;
        }

        /// <summary>Waits until the main thread has had nothing to do for a short while.</summary>
        public void WaitForIdle(TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(5));
            var quiet = 0;
            while (quiet < 4 && DateTime.UtcNow < end)
            {
                quiet = Looper.MainLooper.IsIdle ? quiet + 1 : 0;
                Thread.Sleep(50);
            }
        }

        private bool AnswerPick(string answer)
        {
            TaskCompletionSource<string> pick;
            lock (_notices)
            {
                if (_pick == null)
                    return false;
                pick = _pick.Value.Answer;
                _pick = null;
            }
            pick.SetResult(string.Equals(answer, "cancel", StringComparison.OrdinalIgnoreCase) ? null : answer);
            return true;
        }

        private Item Get(int number) =>
            number >= 1 && number <= _items.Count ? _items[number - 1] : throw new ArgumentOutOfRangeException(nameof(number), $"No element [{number}]");

        private static void Add(List<string> list, string line)
        {
            lock (list)
                list.Add(line);
        }

        private static void Number(List<Item> items, StringBuilder text, int depth, string kind, string label, Action tap = null, Action<string> type = null)
        {
            var item = new Item { Text = $"{kind}: {label}", Tap = tap, Type = type };
            items.Add(item);
            text.AppendLine($"{new string(' ', 3 + 2 * depth)}[{items.Count}] {item.Text}");
        }

        private static void Touch(AView view)
        {
            view.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(Android.Views.MotionEventActions.Down));
            view.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(Android.Views.MotionEventActions.Up));
        }

        /// <summary>The Android bar: its buttons by drawable name, its clickable groups by their text, its texts.</summary>
        private static void WalkBar(AView view, List<Item> items, StringBuilder text)
        {
            if (view is Android.Widget.ImageButton button)
                Number(items, text, 0, "bar", (button.Background?.Name ?? "button") + (button.Enabled ? "" : " (disabled)"), () => Touch(button));
            else if (view.Clickable && view is Android.Views.ViewGroup clickableGroup)
                Number(items, text, 0, "bar", string.Join(" ", Texts(clickableGroup)), () => Touch(clickableGroup));
            else if (view is Android.Widget.TextView label)
                Number(items, text, 0, "bar text", label.Text);
            else if (view is Android.Views.ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    WalkBar(group.GetChildAt(i), items, text);
        }

        private static IEnumerable<string> Texts(Android.Views.ViewGroup group)
        {
            for (var i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (child is Android.Widget.TextView t)
                    yield return t.Text;
                else if (child is Android.Views.ViewGroup g)
                    foreach (var s in Texts(g))
                        yield return s;
            }
        }

        private static void Walk(Element element, List<Item> items, StringBuilder text, int depth)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            var view = element as Xamarin.Forms.View;
            var taps = view?.GestureRecognizers.OfType<TapGestureRecognizer>().Where(g => g.NumberOfTapsRequired == 1).ToList();
            if (taps?.Count > 0)
            {
                Number(items, text, depth, "tappable", FirstText(element), () =>
                {
                    if (Xamarin.Forms.Platform.Android.Platform.GetRenderer(view) is IVisualElementRenderer renderer)
                        Touch(renderer.View);
                    taps.ForEach(t => t.SendTapped(view));
                });
                depth++;
            }
            else if (view?.Effects.Count > 0 && Xamarin.Forms.Platform.Android.Platform.GetRenderer(view) is IVisualElementRenderer touched)
            {
                // A view with effects only (such as a touch effect) takes the touch on its platform view.
                Number(items, text, depth, "touch", FirstText(element), () => Touch(touched.View));
                depth++;
            }
            switch (element)
            {
                case Label label:
                    Number(items, text, depth, "label", label.Text ?? label.FormattedText?.ToString());
                    foreach (var span in label.FormattedText?.Spans ?? Enumerable.Empty<Span>())
                        if (span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } spanTaps)
                            Number(items, text, depth + 1, "tappable", span.Text, () => spanTaps.ForEach(t => t.SendTapped(label)));
                    return;
                case Xamarin.Forms.Button button:
                    Number(items, text, depth, "button", button.Text + (button.IsEnabled ? "" : " (disabled)"), () => Click(button));
                    return;
                case Xamarin.Forms.ImageButton imageButton:
                    Number(items, text, depth, "button", Source(imageButton.Source), () => Click(imageButton));
                    return;
                case Entry entry:
                    Number(items, text, depth, "entry", $"{entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}",
                        type: t => ((IElementController)entry).SetValueFromRenderer(Entry.TextProperty, t));
                    return;
                case Editor editor:
                    Number(items, text, depth, "editor", $"{editor.Placeholder}: {editor.Text}",
                        type: t => ((IElementController)editor).SetValueFromRenderer(Editor.TextProperty, t));
                    return;
                case SearchBar searchBar:
                    Number(items, text, depth, "search", $"{searchBar.Placeholder}: {searchBar.Text}",
                        type: t => { searchBar.Text = t; ((ISearchBarController)searchBar).OnSearchButtonPressed(); });
                    return;
                case Switch toggle:
                    Number(items, text, depth, "switch", toggle.IsToggled ? "on" : "off", () => toggle.IsToggled = !toggle.IsToggled);
                    return;
                case CheckBox checkBox:
                    Number(items, text, depth, "checkbox", checkBox.IsChecked ? "[x]" : "[ ]", () => checkBox.IsChecked = !checkBox.IsChecked);
                    return;
                case Xamarin.Forms.RadioButton radio:
                    Number(items, text, depth, "radio", $"{(radio.IsChecked ? "(o)" : "( )")} {radio.Content}", () => radio.IsChecked = true);
                    return;
                case Picker picker:
                    Number(items, text, depth, "picker", $"{picker.Title}: {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")} of {string.Join(", ", picker.Items)}",
                        type: t => picker.SelectedIndex = int.TryParse(t, out var i) ? i - 1 : picker.Items.IndexOf(t));
                    return;
                case Slider slider:
                    Number(items, text, depth, "slider", $"{slider.Value} of {slider.Minimum}..{slider.Maximum}",
                        type: t => ((IElementController)slider).SetValueFromRenderer(Slider.ValueProperty, double.Parse(t, System.Globalization.CultureInfo.InvariantCulture)));
                    return;
                case Image image:
                    Number(items, text, depth, "image", Source(image.Source));
                    return;
                case ListView list:
                    WalkList(list, items, text, depth);
                    return;
                case CollectionView collection:
                    WalkCollection(collection, items, text, depth);
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, items, text, depth);
        }

        private static void Click(Xamarin.Forms.View view)
        {
            if (Xamarin.Forms.Platform.Android.Platform.GetRenderer(view) is IVisualElementRenderer renderer)
                Touch(renderer.View);
            var controller = (IButtonController)view;
            controller.SendPressed();
            controller.SendReleased();
            controller.SendClicked();
        }

        private static void WalkList(ListView list, List<Item> items, StringBuilder text, int depth)
        {
            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            var groups = list.IsGroupingEnabled ? templated.Count : 1;
            for (var g = 0; g < groups; g++)
            {
                var cells = list.IsGroupingEnabled ? templated.GetGroup(g) : templated;
                if (list.IsGroupingEnabled && cells.HeaderContent is ViewCell header && header.View != null)
                {
                    Number(items, text, depth, "group", FirstText(header.View));
                    Walk(header.View, items, text, depth + 1);
                }
                for (var i = 0; i < cells.Count; i++)
                {
                    var (group, index, cell) = (g, i, cells[i]);
                    Action tap = list.IsGroupingEnabled ? () => list.NotifyRowTapped(group, index, cell) : () => list.NotifyRowTapped(index, cell);
                    Number(items, text, depth, "item", cell is TextCell textCell ? $"{textCell.Text} {textCell.Detail}".Trim() : FirstText(cell), tap);
                    if (cell is ViewCell viewCell && viewCell.View != null)
                        Walk(viewCell.View, items, text, depth + 1);
                }
            }
        }

        private static void WalkCollection(CollectionView collection, List<Item> items, StringBuilder text, int depth)
        {
            foreach (var data in (collection.ItemsSource ?? new object[0]).Cast<object>().ToList())
            {
                var template = collection.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(data, collection) : collection.ItemTemplate;
                var content = template?.CreateContent() as Element;
                if (content is ViewCell viewCell)
                    content = viewCell.View;
                Action tap = collection.SelectionMode == SelectionMode.None ? null : () => collection.SelectedItem = data;
                if (content == null)
                {
                    Number(items, text, depth, "item", data?.ToString(), tap);
                    continue;
                }
                content.BindingContext = data;
                content.Parent = collection;
                Number(items, text, depth, "item", FirstText(content), tap);
                Walk(content, items, text, depth + 1);
            }
        }

        private static string FirstText(Element element) =>
            element is Label label ? label.Text
            : element is Xamarin.Forms.Button button ? button.Text
            : ((IElementController)element).LogicalChildren.Select(FirstText).FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? "";

        private static string Source(ImageSource source) => (source as FileImageSource)?.File ?? source?.ToString() ?? "";

        private sealed class Item
        {
            public string Text;
            public Action Tap;
            public Action<string> Type;
        }
    }
}
