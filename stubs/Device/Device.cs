// Stand-in for the phone: its screen and touch. It starts the app's MainActivity as Android does,
// runs the UI loop, and after each command read from standard input (or given by a test) prints the
// screen as text: the title bar, toolbar items, the current page's visual tree, and any dialog,
// progress dialog, notification, opened link or started intent.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Plugin.Connectivity;
using Rallatia.Cross.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using Application = Xamarin.Forms.Application;

namespace Phone
{
    public class Device
    {
        #region Fields

        private readonly List<(List<string> Texts, Action Tap)> targets = new List<(List<string>, Action)>();
        private readonly List<(string Name, Element Input)> inputs = new List<(string, Element)>();
        private readonly List<string> texts = new List<string>();
        private Page current;
        private int firstLink;
        private int firstIntent;

        #endregion

        static Device()
        {
            DiagnosticListener.AllListeners.Subscribe(HttpWatch.Instance);
        }

        public MainActivity Activity { get; private set; }

        public static void Main(string[] args)
        {
            // "offline" as an argument starts the phone with no network.
            CrossConnectivity.Current.IsConnected = !args.Contains("offline");
            var device = new Device();
            Console.WriteLine(device.Start());
            string line;
            while (!device.Activity.IsFinishing && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine("> " + line);
                Console.WriteLine(device.Command(line));
            }
        }

        #region Commands

        /// <summary>
        /// Creates the activity as Android does and lets the app start; returns the screen once the
        /// app is idle, or without settle as it is first drawn.
        /// </summary>
        public string Start(bool settle = true)
        {
            this.Activity = new MainActivity();
            this.Activity.PerformCreate(null);
            DeviceScreen.RunPending();
            return settle ? this.Wait() : this.Screen();
        }

        /// <summary>
        /// Runs one command (tap, type, pick, back, menu, resume, offline, online, push, media-end)
        /// and returns the screen once the app is idle again.
        /// </summary>
        public string Command(string line)
        {
            this.firstLink = DeviceScreen.OpenedLinks.Count;
            this.firstIntent = DeviceScreen.StartedIntents.Count;
            string verb = line.Trim().Split(' ')[0];
            string rest = line.Trim().Substring(verb.Length).Trim();
            string[] pair = rest.Split(new[] { '=' }, 2).Select(s => s.Trim()).Append(null).ToArray();
            this.Screen();
            bool done = true;
            switch (verb)
            {
                case "tap":
                    var target = this.targets.FirstOrDefault(t => t.Texts.Any(s => string.Equals(s, rest, StringComparison.OrdinalIgnoreCase)));
                    target = target.Tap != null ? target : this.targets.FirstOrDefault(t => t.Texts.Any(s => s.Contains(rest, StringComparison.OrdinalIgnoreCase)));
                    target.Tap?.Invoke();
                    done = target.Tap != null;
                    break;
                case "type":
                    var field = this.Input<InputView>(pair[0]);
                    field?.SetValue(field is Editor ? Editor.TextProperty : Entry.TextProperty, pair[1]);
                    done = field != null;
                    break;
                case "pick":
                    var picker = this.Input<Picker>(pair[0]);
                    int index = picker?.Items.ToList().FindIndex(i => string.Equals(i, pair[1], StringComparison.OrdinalIgnoreCase)) ?? -1;
                    if (done = index >= 0)
                    {
                        picker.SelectedIndex = index;
                    }
                    break;
                case "back":
                case "menu":
                    // Open dialogs are not cancelable: the keys go to them and do nothing.
                    Keycode key = verb == "back" ? Keycode.Back : Keycode.Menu;
                    if (DeviceScreen.Dialog == null)
                    {
                        // Only a key-up event is sent, with no key-down event before it, unlike
                        // Android, which delivers a key-down event first.
                        this.Activity.OnKeyUp(key, new KeyEvent(KeyEventActions.Up, key));
                    }
                    break;
                case "resume":
                    // The activity is resumed without being paused first, unlike Android, where an
                    // activity returns to the foreground only after it has been paused.
                    this.Activity.PerformResume();
                    break;
                case "offline":
                case "online":
                    CrossConnectivity.Current.IsConnected = verb == "online";
                    break;
                case "push":
                    // Extras as KEY=VALUE words; a word with no "=" goes on the value before it.
                    var intent = new Intent();
                    string name = null;
                    foreach (string word in rest.Split(' '))
                    {
                        int at = word.IndexOf('=');
                        string value = at > 0 ? word.Substring(at + 1) : intent.Extras?.GetString(name) + " " + word;
                        name = at > 0 ? word.Substring(0, at) : name;
                        intent.PutExtra(name, value);
                    }
                    Gcm.Client.GcmClient.DeliverMessage(this.Activity, intent);
                    break;
                case "media-end":
                    DeviceScreen.EndMedia();
                    break;
                default:
                    done = false;
                    break;
            }
            return (done ? string.Empty : "cannot do: " + line.Trim() + Environment.NewLine) + this.Wait();
        }

        /// <summary>
        /// The entry, editor or picker on screen shown with this placeholder or title, or with this x:Name.
        /// </summary>
        private T Input<T>(string name) where T : Element
        {
            return this.inputs.Where(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase)).Select(i => i.Input).OfType<T>().FirstOrDefault()
                ?? this.current?.FindByName<T>(name);
        }

        /// <summary>
        /// Runs the UI loop until nothing is queued, no HTTP request or database call is out, the app
        /// uses no processor, no progress dialog (but one under a dialog, which waits on the user) or
        /// running activity indicator shows and the screen has not changed for a while; returns the
        /// screen.
        /// </summary>
        public string Wait()
        {
            var watch = Stopwatch.StartNew();
            var process = Process.GetCurrentProcess();
            string screen = null;
            TimeSpan quietSince = TimeSpan.Zero, wall = TimeSpan.Zero, cpu = process.TotalProcessorTime;
            while (watch.Elapsed < TimeSpan.FromSeconds(30))
            {
                int ran = DeviceScreen.RunPending();
                string now = this.Screen();
                process.Refresh();
                bool busy = (process.TotalProcessorTime - cpu).Ticks > (watch.Elapsed - wall).Ticks / 2;
                cpu = process.TotalProcessorTime;
                wall = watch.Elapsed;
                if (ran > 0 || now != screen || HttpWatch.InFlight > 0 || SQLite.Net.Async.SQLiteAsyncConnection.Pending > 0 || busy || DeviceScreen.Progress != null && DeviceScreen.Dialog == null || now.Contains("(busy)"))
                {
                    screen = now;
                    quietSince = watch.Elapsed;
                }
                else if (watch.Elapsed - quietSince > TimeSpan.FromMilliseconds(300))
                {
                    break;
                }
                Thread.Sleep(10);
            }
            return screen;
        }

        #endregion

        #region Screen

        /// <summary>
        /// The screen as text. Work that finishes off the UI loop may change the tree while it is
        /// read: then it is read again.
        /// </summary>
        public string Screen()
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return this.Draw();
                }
                catch (InvalidOperationException) when (attempt < 5)
                {
                    Thread.Sleep(20);
                }
            }
        }

        private string Draw()
        {
            this.targets.Clear();
            this.inputs.Clear();
            this.texts.Clear();
            var lines = new List<string>();
            ScreenDialog dialog = DeviceScreen.Dialog;

            // The pages on screen, from the main page to the one in front.
            var chain = new List<string>();
            NavigationPage bar = null;
            for (Page page = Application.Current?.MainPage; page != null;)
            {
                this.current = page;
                bar = page as NavigationPage ?? bar;
                var flyout = page as FlyoutPage;
                chain.Add(page.GetType().Name + (flyout == null ? string.Empty : "(" + (flyout.IsPresented ? "menu open: " : "menu: ") + flyout.Flyout?.GetType().Name + ")"));
                foreach (ToolbarItem item in page.ToolbarItems)
                {
                    int start = this.texts.Count;
                    this.Show(lines, "toolbar: (", item.Text ?? Source(item.IconImageSource), ")");
                    this.Target(start, ((IMenuItemController)item).Activate);
                }
                page = flyout != null ? (flyout.IsPresented ? flyout.Flyout : flyout.Detail) : (page as NavigationPage)?.CurrentPage;
            }
            lines.Insert(0, "[" + this.current?.Title + "]" + (bar == null ? string.Empty : " bar " + Hex(bar.BarBackgroundColor) + " text " + Hex(bar.BarTextColor)));
            lines.Insert(1, "pages: " + string.Join(" > ", chain));
            this.Render((this.current as ContentPage)?.Content, 1, lines);

            if (dialog != null)
            {
                // The dialog is modal: only its buttons take touches.
                this.targets.Clear();
                this.inputs.Clear();
                this.targets.AddRange(dialog.Buttons.Select(b => (new List<string> { b }, (Action)(() => DeviceScreen.Press(b)))));
                lines.Add("dialog: " + dialog.Title + " | " + dialog.Message + " " + string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]")));
            }
            lines.Add(DeviceScreen.Progress == null ? null : "progress: " + DeviceScreen.Progress);
            lines.AddRange(DeviceScreen.Notifications.Select(n => "notification " + n.Key + ": " + n.Value.ContentTitle + " | " + n.Value.ContentText));
            lines.AddRange(DeviceScreen.OpenedLinks.Skip(this.firstLink).Select(l => "link opened: " + l));
            lines.AddRange(DeviceScreen.StartedIntents.Skip(this.firstIntent).Select(i => "intent started: " + Describe(i)));
            lines.Add(this.Activity?.IsFinishing == true ? "(the activity has finished)" : null);
            return string.Join(Environment.NewLine, lines.Where(l => l != null));
        }

        /// <summary>
        /// One line per visible element that shows something; layouts show their children.
        /// </summary>
        private void Render(Element element, int depth, List<string> lines)
        {
            if (element == null || element is VisualElement visual && (!visual.IsVisible || visual.Opacity == 0))
            {
                return;
            }
            int start = this.texts.Count;
            string pad = new string(' ', depth * 2);
            switch (element)
            {
                case Label label:
                    this.Show(lines, pad, label.Text ?? label.FormattedText?.ToString());
                    break;
                case Button button:
                    this.Show(lines, pad + "[", button.Text, "]");
                    this.Target(start, ((IButtonController)button).SendClicked);
                    break;
                case ImageButton imageButton:
                    this.Show(lines, pad + "[", Source(imageButton.Source), "]");
                    this.Target(start, ((IButtonController)imageButton).SendClicked);
                    break;
                case InputView input:
                    string placeholder = (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder;
                    lines.Add(pad + input.GetType().Name + " \"" + ((input as Entry)?.Text ?? (input as Editor)?.Text) + "\" (" + placeholder + ")");
                    this.inputs.Add((placeholder, input));
                    break;
                case Picker picker:
                    lines.Add(pad + "Picker " + picker.Title + ": " + picker.SelectedItem + " {" + string.Join(" | ", picker.Items) + "}");
                    this.inputs.Add((picker.Title, picker));
                    break;
                case Image image:
                    lines.Add(pad + "Image " + Source(image.Source));
                    this.texts.Add(Source(image.Source) ?? string.Empty);
                    break;
                case WebView web:
                    string html = (web.Source as HtmlWebViewSource)?.Html;
                    lines.Add(pad + "WebView " + ((web.Source as UrlWebViewSource)?.Url ?? html?.Substring(0, Math.Min(html.Length, 100))));
                    break;
                case Map map:
                    lines.Add(pad + "Map");
                    map.Pins.ToList().ForEach(pin => this.Show(lines, pad + "  pin ", pin.Label, " " + pin.Position));
                    break;
                case ActivityIndicator indicator:
                    lines.Add(indicator.IsRunning ? pad + "(busy)" : null);
                    break;
                case ListView list:
                    this.RenderList(list, depth, lines);
                    break;
                default:
                    ((IElementController)element).LogicalChildren.ToList().ForEach(child => this.Render(child, depth, lines));
                    break;
            }
            var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (tap != null)
            {
                this.Target(start, () => tap.SendTapped((View)element));
            }
        }

        /// <summary>
        /// The list's rows as the ListView builds them from its template, by group when grouped.
        /// </summary>
        private void RenderList(ListView list, int depth, List<string> lines)
        {
            ITemplatedItemsList<Cell> rows = list.TemplatedItems;
            var groups = list.IsGroupingEnabled ? Enumerable.Range(0, rows.Count).Select(rows.GetGroup).ToList() : new List<ITemplatedItemsList<Cell>> { rows };
            for (int g = 0; g < groups.Count; g++)
            {
                if (list.IsGroupingEnabled)
                {
                    this.RenderCell(groups[g].HeaderContent, depth, lines, "group: ");
                }
                for (int i = 0; i < groups[g].Count; i++)
                {
                    int start = this.texts.Count, group = g, index = i;
                    Cell cell = groups[g][i];
                    this.RenderCell(cell, depth + 1, lines, "- ");
                    this.Target(start, () => list.NotifyRowTapped(group, index, cell));
                }
            }
        }

        private void RenderCell(Cell cell, int depth, List<string> lines, string mark)
        {
            string pad = new string(' ', depth * 2);
            if (cell is TextCell text)
            {
                this.texts.Add(text.Detail ?? string.Empty);
                this.Show(lines, pad + mark, text.Text, string.IsNullOrEmpty(text.Detail) ? string.Empty : " | " + text.Detail);
            }
            else if (cell is ViewCell view)
            {
                lines.Add(pad + mark.Trim());
                this.Render(view.View, depth + 1, lines);
            }
        }

        private void Show(List<string> lines, string before, string text, string after = "")
        {
            if (!string.IsNullOrEmpty(text))
            {
                this.texts.Add(text);
                lines.Add(before + text + after);
            }
        }

        /// <summary>
        /// A tap on the texts shown since start runs tap.
        /// </summary>
        private void Target(int start, Action tap)
        {
            this.targets.Add((this.texts.Skip(start).ToList(), tap));
        }

        private static string Source(ImageSource source)
        {
            string file = (source as FileImageSource)?.File;
            return file != null ? Path.GetFileName(file) : (source as UriImageSource)?.Uri?.ToString() ?? source?.ToString();
        }

        private static string Hex(Color color)
        {
            return color.IsDefault ? "default" : $"#{(int)(color.R * 255):X2}{(int)(color.G * 255):X2}{(int)(color.B * 255):X2}";
        }

        private static string Describe(Intent intent)
        {
            var extras = intent.Extras?.KeySet().Select(k => k + "=" + (intent.Extras.Get(k) is Intent inner ? "(" + Describe(inner) + ")"
                : intent.Extras.Get(k) is string[] list ? string.Join(",", list) : intent.Extras.Get(k))) ?? Enumerable.Empty<string>();
            return string.Join(" ", new[] { intent.Action, intent.Type, intent.Component?.Name }.Where(s => s != null).Concat(extras));
        }

        #endregion

        /// <summary>
        /// Counts the HTTP requests that are out, so the device knows when the app is waiting on one.
        /// </summary>
        private sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public static readonly HttpWatch Instance = new HttpWatch();
            public static int InFlight;

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
                }
            }

            public void OnNext(KeyValuePair<string, object> value)
            {
                Interlocked.Add(ref InFlight, value.Key.EndsWith(".Start") ? 1 : value.Key.EndsWith(".Stop") ? -1 : 0);
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}
