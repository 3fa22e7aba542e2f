// Stand-in for the Xamarin.Forms renderer: a text screen of the page on top, and the user's input
// (typing, taps, the return and back keys, pull to refresh, the network) handed to the app's elements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CommandControl;
using CommandControl.Control;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Stubs.Host
{
    public class Screen
    {
        static Screen current;

        readonly HashSet<Page> known = new HashSet<Page>();
        Page shown;

        static Screen()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Screen), Page.AlertSignalName, (page, alert) => current.OnAlert(alert));
        }

        public App App { get; private set; }

        /// <summary>The element that has the keyboard's focus.</summary>
        public VisualElement Focused { get; private set; }

        /// <summary>An alert with two buttons, waiting for yes or no.</summary>
        public AlertArguments Alert { get; private set; }

        /// <summary>The page on top of the navigation stack, which the platform shows.</summary>
        public Page Page => App.MainPage.Navigation.NavigationStack.Last();

        public void Start()
        {
            Platform.Init();
            current = this;
            App = new App();
            // The page is laid out once at a fixed 1280 by 720 instead of a device's screen size.
            App.MainPage.Layout(new Rectangle(0, 0, 1280, 720));
            App.MainPage.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(NavigationPage.CurrentPage))
                {
                    Show();
                }
            };
            Show();
        }

        void Show()
        {
            shown?.SendDisappearing();
            shown = Page;
            if (known.Add(shown))
            {
                // Focus requests are always granted and only recorded, with no keyboard shown;
                // elements added to a page after its first showing get no handler.
                foreach (var element in Elements(shown, false).OfType<VisualElement>())
                {
                    element.FocusChangeRequested += (sender, e) =>
                    {
                        Focused = e.Focus ? element : null;
                        e.Result = true;
                    };
                }
            }
            // Marks the page as if a renderer were attached, and SendAppearing stands in for the
            // platform raising Appearing.
            shown.IsPlatformEnabled = true;
            shown.SendAppearing();
        }

        void OnAlert(AlertArguments alert)
        {
            Console.WriteLine($"[alert] {alert.Title}: {alert.Message} [{string.Join("] [", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}]");
            // An alert without an accept button resolves false at once, where a real platform
            // shows it until the user dismisses it.
            if (alert.Accept == null)
            {
                alert.SetResult(false);
            }
            else
            {
                Alert = alert;
            }
        }

        /// <summary>Runs one command of the user; false when the user quits.</summary>
        public bool Execute(string line)
        {
            string[] words = line.Split(' ', 3);
            string rest = line.Substring(words[0].Length).Trim();
            if (Alert != null && (line == "yes" || line == "no"))
            {
                var alert = Alert;
                Alert = null;
                alert.SetResult(line == "yes");
                return true;
            }
            switch (words[0])
            {
                // Setting Text raises TextChanged once for the whole string, not once per
                // keystroke as real typing does.
                case "type":
                    ((Entry)Find(words[1])).Text = words.Length > 2 ? words[2] : "";
                    break;
                case "tap":
                    Tap(Find(rest));
                    break;
                case "return":
                    ((IEntryController)Find(rest)).SendCompleted();
                    break;
                case "pick":
                    ((Picker)Find(words[1])).SelectedIndex = int.Parse(words[2]);
                    break;
                case "refresh":
                    Elements(Page, true).OfType<RefreshView>().First().IsRefreshing = true;
                    break;
                case "back":
                    if (!App.MainPage.SendBackButtonPressed())
                    {
                        Console.WriteLine("[back] not handled: the app closes");
                        return false;
                    }
                    break;
                case "share":
                    Elements(Page, true).OfType<CustomWebview>().First().InvokeAction(Convert.ToBase64String(File.ReadAllBytes(rest)));
                    break;
                case "offline":
                    Connectivity.NetworkAccess = NetworkAccess.None;
                    break;
                case "online":
                    Connectivity.NetworkAccess = NetworkAccess.Internet;
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("commands: type NAME TEXT, tap NAME, return NAME, pick NAME N, refresh, back, share FILE.png, offline, online, quit");
                    break;
            }
            return true;
        }

        static void Tap(Element element)
        {
            switch (element)
            {
                case Button button:
                    ((IButtonController)button).SendClicked();
                    return;
                case CheckBox checkBox:
                    checkBox.IsChecked = !checkBox.IsChecked;
                    return;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return;
            }
            for (; element != null; element = element.Parent)
            {
                if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    tap.SendTapped(view);
                    return;
                }
            }
        }

        /// <summary>An element of the page on top, by its name, or a visible one by the text it shows.</summary>
        public Element Find(string name)
        {
            var names = Names(Page);
            return Elements(Page, false).FirstOrDefault(e => names.TryGetValue(e, out var n) && n == name)
                ?? Elements(Page, true).FirstOrDefault(e => Show(e) == name || (e as Button)?.Text == name)
                ?? throw new ArgumentException("no such element on the screen: " + name);
        }

        public void Print()
        {
            var names = Names(Page);
            Console.WriteLine($"== {Page.GetType().Name} {Page.Title}".TrimEnd() + " ==");
            foreach (var element in Elements(Page, true))
            {
                names.TryGetValue(element, out var name);
                string text = Show(element, name);
                if (!string.IsNullOrEmpty(text) || (name != null && text != null))
                {
                    Console.WriteLine($"{(element == Focused ? "*" : " ")} {name ?? element.GetType().Name}: {text}");
                }
            }
            if (Alert != null)
            {
                Console.WriteLine("(answer yes or no)");
            }
        }

        static string Show(Element element, string name = null)
        {
            switch (element)
            {
                case Label label:
                    return label.Text;
                case Entry entry:
                    return entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text ?? "";
                case Button button:
                    return "[" + button.Text + "]";
                case CheckBox checkBox:
                    return checkBox.IsChecked ? "[x]" : "[ ]";
                case Switch toggle:
                    return toggle.IsToggled ? "on" : "off";
                case Picker picker:
                    return $"{picker.SelectedItem} ({string.Join(", ", picker.Items.Select((item, i) => i + " " + item))})";
                case ProgressBar bar:
                    return bar.Progress.ToString("0.00");
                case WebView web when web.Source is HtmlWebViewSource html && name != null:
                    string file = new Uri(html.BaseUrl).LocalPath + name + ".html";
                    File.WriteAllText(file, html.Html);
                    return file;
            }
            return null;
        }

        static IEnumerable<Element> Elements(Element element, bool visibleOnly)
        {
            if (visibleOnly && element is VisualElement visual && !visual.IsVisible)
            {
                yield break;
            }
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                foreach (var descendant in Elements(child, visibleOnly))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>The x:Name or field name of each element the page holds in a field.</summary>
        static Dictionary<Element, string> Names(Page page) =>
            page.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(field => typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(page) != null)
                .GroupBy(field => (Element)field.GetValue(page))
                .ToDictionary(group => group.Key, group => group.First().Name);
    }
}
