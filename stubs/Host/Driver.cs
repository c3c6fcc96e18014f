// Phone stand-in (stubs/Host): the driver. It starts the app as a phone's launcher does, runs the user's commands on
// the main thread, answers the app's dialogs, sends Appearing/Disappearing as a phone's renderer does, waits until the
// app is idle and prints the screen. The console program and the tests use it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PELROBEX.Host
{
    public class Driver : IDisposable
    {
        /// <summary>
        /// Idle means: main queue empty, no pool work waiting and no request in flight for this long (outlasting the app's own 1000 ms
        /// navigation gate), or the upper bound has passed.
        /// </summary>
        private const int QuietMs = 1500, LimitMs = 20000;

        static Driver()
        {
            // View models block on requests while they are built; enough pool threads keep their loads from queueing
            // behind each other.
            ThreadPool.SetMinThreads(32, 32);
        }

        private readonly TextWriter output;
        private readonly StringBuilder printed = new StringBuilder();
        private readonly Queue<string> answers = new Queue<string>();
        private readonly Queue<Action<string>> questions = new Queue<Action<string>>();
        private readonly ConditionalWeakTable<BindableObject, object> watched = new ConditionalWeakTable<BindableObject, object>();
        private List<Page> shown = new List<Page>();
        private MainThread main;
        private HttpRequests http;
        private Phone phone;

        public Driver(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>
        /// The push topics the app subscribed to.
        /// </summary>
        public ISet<string> Topics => phone.Topics;

        public string LastScreen { get; private set; }

        /// <summary>
        /// Sets up the platform and the device services, makes the App and starts it, and returns the first screen.
        /// </summary>
        public string Start()
        {
            main = new MainThread(e =>
            {
                Print($"[crash] {e.GetType().Name}: {e.Message}");
                Console.Error.WriteLine(e);
            });
            PlatformServices.Install(main, Print);
            http = new HttpRequests();
            phone = new Phone(Print, Ask);
            phone.Register();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                Print($"[dialog] {alert.Title}: {alert.Message} [{string.Join("/", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}]");
                Ask(answer => alert.SetResult(answer.Equals("yes", StringComparison.OrdinalIgnoreCase) || answer == alert.Accept));
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) =>
            {
                Print($"[dialog] {sheet.Title}: [{string.Join("/", sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null))}]");
                Ask(answer => sheet.SetResult(answer == "no" ? sheet.Cancel : answer));
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, prompt) =>
            {
                Print($"[dialog] {prompt.Title}: {prompt.Message} [{prompt.Accept}/{prompt.Cancel}]");
                Ask(answer => prompt.SetResult(answer == "no" ? null : answer));
            });
            PopupNavigation.Changed += OnPopupsChanged;
            main.Invoke(() =>
            {
                while (PopupNavigation.PopupStack.Count > 0) PopupNavigation.PopAsync(false);
                var app = new App();
                Watch(app);
                app.SendStart();
                Sync();
                return 0;
            });
            return Show();
        }

        /// <summary>
        /// Runs one command and returns all it printed: the command, what happened (dialogs, toasts, opened URLs,
        /// shares) and the screen.
        /// </summary>
        public string Run(string command)
        {
            Print("> " + command);
            var parts = command.Trim().Split(new[] { ' ' }, 2);
            var verb = parts[0];
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            if (verb == "quit")
            {
                Dispose();
                return Take();
            }
            main.Post(() => Do(verb, rest));
            return Show();
        }

        private void Do(string verb, string rest)
        {
            switch (verb)
            {
                case "show":
                    break;
                case "type":
                    var (fieldName, text) = SplitName(rest);
                    if (Get<InputView>(fieldName) is InputView field)
                    {
                        // Like a user: into the field, type, and leave it (the app checks on unfocus).
                        field.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                        field.SetValueFromRenderer(InputView.TextProperty, text);
                        field.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                    }
                    break;
                case "tap":
                    Tap(Find(Unquote(rest)), Unquote(rest));
                    break;
                case "pick":
                    var (pickerName, index) = SplitIndex(rest);
                    if (Get<Picker>(pickerName) is Picker picker)
                    {
                        if (index >= 0 && index < picker.Items.Count) picker.SetValueFromRenderer(Picker.SelectedIndexProperty, index);
                        else Print($"! no item {index} in {pickerName}");
                    }
                    break;
                case "select":
                    var (listName, item) = SplitIndex(rest);
                    var list = Get<Element>(listName);
                    var items = list == null ? null : Screen.Items(list);
                    if (items != null && item >= 0 && item < items.Count) Select(list, item, items[item]);
                    else if (list != null) Print($"! no item {item} in {listName}");
                    break;
                case "toggle":
                    var toggle = Get<View>(Unquote(rest));
                    if (toggle is Switch s) s.SetValueFromRenderer(Switch.IsToggledProperty, !s.IsToggled);
                    else if (toggle is CheckBox c) c.SetValueFromRenderer(CheckBox.IsCheckedProperty, !c.IsChecked);
                    else if (toggle != null) Print($"! no switch {rest}");
                    break;
                case "menu":
                    Menu(Unquote(rest));
                    break;
                case "back":
                    // A popup on top closes, then an open side menu; else the hardware back key goes to the app.
                    if (PopupNavigation.PopupStack.Count > 0) PopupNavigation.PopAsync();
                    else if (Application.Current.MainPage is FlyoutPage flyout && flyout.IsPresented)
                        flyout.SetValueFromRenderer(FlyoutPage.IsPresentedProperty, false);
                    else if (!Application.Current.MainPage.SendBackButtonPressed()) Print("[back] not handled by the app: a phone would leave it");
                    break;
                case "answer":
                    Action<string> question = null;
                    lock (answers)
                    {
                        if (questions.Count > 0) question = questions.Dequeue();
                        else answers.Enqueue(rest);
                    }
                    question?.Invoke(rest);
                    break;
                default:
                    Print($"! unknown command {verb}");
                    break;
            }
        }

        private Element Find(string name) => Screen.Find(Screen.TopPage(), name);

        private T Get<T>(string name) where T : Element
        {
            var element = Find(name) as T;
            if (element == null) Print($"! no element {name}");
            return element;
        }

        /// <summary>
        /// Taps a button, or the element's nearest tappable ancestor (one with a tap gesture).
        /// </summary>
        private void Tap(Element element, string name)
        {
            while (element is View view && !(view is Button || view is ImageButton || Taps(view).Any())) element = element.Parent;
            if (!(element is View target)) Print($"! no element {name}");
            else if (!target.IsEnabled) Print($"! {name} is disabled");
            else if (target is Button button) button.SendClicked();
            else if (target is ImageButton imageButton) imageButton.SendClicked();
            else foreach (var tap in Taps(target)) tap.SendTapped(target);
        }

        private static List<TapGestureRecognizer> Taps(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();

        /// <summary>
        /// A user's tap on a list item: the list's selection and item tap, and the tap gestures of the item.
        /// </summary>
        private void Select(Element list, int index, Element item)
        {
            var root = item is ViewCell cell ? cell.View : item as View;
            if (list is ListView listView) listView.NotifyRowTapped(index, item as Cell);
            else if (list is SelectableItemsView view && view.SelectionMode == SelectionMode.Single)
                view.SetValueFromRenderer(SelectableItemsView.SelectedItemProperty, root.BindingContext);
            if (root == null) return;
            if (list is Layout<View> && !Taps(root).Any())
                root = Descendants(root).OfType<View>().FirstOrDefault(v => Taps(v).Any()) ?? root;
            foreach (var tap in Taps(root)) tap.SendTapped(root);
        }

        private static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));

        /// <summary>
        /// Opens the side menu and taps the item of its listViewMain that shows the title.
        /// </summary>
        private void Menu(string title)
        {
            var flyout = Application.Current.MainPage as FlyoutPage;
            var list = flyout?.Flyout.FindByName<ListView>("listViewMain");
            var items = list == null ? new List<Element>() : Screen.Items(list);
            var index = items.FindIndex(item => Screen.Labels(item).Contains(title));
            if (index < 0)
            {
                Print($"! no element {title}");
                return;
            }
            flyout.SetValueFromRenderer(FlyoutPage.IsPresentedProperty, true);
            list.NotifyRowTapped(index, (Cell)items[index]);
        }

        /// <summary>
        /// Gives the callback the user's next answer: a queued one, or the one the next `answer` command gives.
        /// </summary>
        private void Ask(Action<string> question)
        {
            string answer = null;
            lock (answers)
            {
                if (answers.Count > 0) answer = answers.Dequeue();
                else questions.Enqueue(question);
            }
            if (answer != null) question(answer);
        }

        private void OnPopupsChanged(object sender, EventArgs e) => main.Post(Sync);

        private void Watch(BindableObject item)
        {
            if (!watched.TryAdd(item, null)) return;
            // As a renderer does, a pop ends after the call has returned, so two pops in a row take two pages.
            if (item is INavigationPageController navigation)
                navigation.PopRequested += (sender, e) =>
                {
                    var done = new System.Threading.Tasks.TaskCompletionSource<bool>();
                    main.Post(() => done.SetResult(true));
                    e.Task = done.Task;
                };
            item.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "MainPage" || e.PropertyName == "Detail" || e.PropertyName == "Flyout" || e.PropertyName == "CurrentPage")
                    main.Post(Sync);
            };
        }

        /// <summary>
        /// As a phone's renderer does: Disappearing to the pages that left the screen, Appearing to those that came.
        /// </summary>
        private void Sync()
        {
            var now = new List<Page>();
            void Add(Page page)
            {
                if (page == null) return;
                now.Add(page);
                if (page is FlyoutPage flyout)
                {
                    Add(flyout.Flyout);
                    Add(flyout.Detail);
                }
                else if (page is NavigationPage navigation) Add(navigation.CurrentPage);
            }
            Add(Application.Current.MainPage);
            foreach (var popup in PopupNavigation.PopupStack) Add(popup);
            foreach (var page in Enumerable.Reverse(shown).Where(p => !now.Contains(p)).ToList()) page.SendDisappearing();
            foreach (var page in now.Where(p => !shown.Contains(p)))
            {
                Watch(page);
                page.IsPlatformEnabled = true;
                page.SendAppearing();
            }
            shown = now;
        }

        private string Show()
        {
            var until = Environment.TickCount64 + LimitMs;
            while (!(main.IsIdle && http.InFlight == 0 && ThreadPool.PendingWorkItemCount == 0 && Environment.TickCount64 - Math.Max(main.LastBusy, http.LastDone) >= QuietMs))
            {
                if (Environment.TickCount64 > until)
                {
                    Print($"! still busy after {LimitMs / 1000} s");
                    break;
                }
                Thread.Sleep(20);
            }
            LastScreen = main.Invoke(() => Screen.Render(Screen.TopPage()));
            Print(LastScreen);
            return Take();
        }

        private void Print(string text)
        {
            lock (printed)
            {
                output.WriteLine(text);
                output.Flush();
                printed.AppendLine(text);
            }
        }

        private string Take()
        {
            lock (printed)
            {
                var text = printed.ToString();
                printed.Clear();
                return text;
            }
        }

        private static string Unquote(string text) => text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text;

        /// <summary>
        /// NAME TEXT, where NAME is one word or "quoted".
        /// </summary>
        private static (string, string) SplitName(string text)
        {
            var end = text.StartsWith("\"") ? text.IndexOf('"', 1) + 1 : text.IndexOf(' ');
            if (end <= 0) return (Unquote(text), "");
            return (Unquote(text.Substring(0, end)), text.Substring(end).Trim());
        }

        /// <summary>
        /// NAME INDEX, where NAME may have spaces.
        /// </summary>
        private static (string, int) SplitIndex(string text)
        {
            var space = text.LastIndexOf(' ');
            return space < 0 || !int.TryParse(text.Substring(space + 1), out var index) ? (text, -1) : (Unquote(text.Substring(0, space).Trim()), index);
        }

        public void Dispose()
        {
            if (main == null) return;
            PopupNavigation.Changed -= OnPopupsChanged;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            http.Dispose();
            main.Dispose();
            main = null;
        }
    }
}
