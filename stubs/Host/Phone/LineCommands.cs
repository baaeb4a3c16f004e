// Phone stand-in host: the touch screen as line commands. page shows the page on screen and its view model;
// set, tap, type, paste, choose, slide, go and back act on it; push hands the app a push message and notification taps the last
// notification shown; quit ends the host.
using System.Collections;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace PowerSnap.Host
{
    public static class LineCommands
    {
        private const string Help = "commands: page | set NAME VALUE | tap NAME [ARG] | type FIELD TEXT | paste FIELD TEXT | choose FIELD ITEM | slide FIELD VALUE | go ROUTE | back"
            + " | push KEY=VALUE ... | notification | quit";

        /// <summary>The rows of lists that the screen showed for the command that runs (the stand-in has no platform to keep them).</summary>
        private static readonly List<View> _rows = new List<View>();

        /// <summary>Runs one line command on the main thread.</summary>
        public static void Execute(string line)
        {
            // An icon's glyph, which no keyboard has, is typed as page shows it (\uf00c).
            line = Regex.Replace(line ?? "", @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
            var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var command = parts.Length > 0 ? parts[0].ToLowerInvariant() : "";
            var name = parts.Length > 1 ? parts[1] : null;
            var argument = parts.Length > 2 ? parts[2] : null;
            var rest = name == null ? null : argument == null ? name : name + " " + argument;
            try
            {
                switch (command)
                {
                    case "":
                        break;
                    case "page":
                        ShowPage();
                        break;
                    case "set" when name != null:
                        Set(name, argument);
                        break;
                    case "tap" when name != null:
                        Tap(name, argument);
                        break;
                    case "type" or "paste" when name != null:
                        TypeInto(rest, command == "paste");
                        break;
                    case "choose" when name != null:
                        Choose(rest);
                        break;
                    case "slide" when name != null:
                        Slide(rest);
                        break;
                    case "push" when name != null:
                        Push(rest);
                        break;
                    case "notification":
                        var shown = global::Android.App.NotificationManager.FromContext(null).GetActiveNotifications();
                        if (shown.Length == 0)
                            Phone.Print("notification: none shown");
                        else
                            shown[^1].Notification.ContentIntent?.Send();
                        break;
                    case "go" when name != null:
                        Watch(Shell.Current.GoToAsync(name), "go " + name);
                        break;
                    case "back":
                        // The popups' layer lies over the window and takes the back first.
                        var window = Application.Current.Windows.FirstOrDefault();
                        if (!(Popups.LastOrDefault()?.SendBackButtonPressed() ?? ((IWindow)window)?.BackButtonClicked() ?? false))
                            Phone.Print("back: nothing to go back to; the phone would leave the app");
                        break;
                    default:
                        Phone.Print(Help);
                        break;
                }
            }
            catch (Exception e)
            {
                Phone.Print($"{command}: {e.GetType().Name}: {e.Message}");
            }
            finally
            {
                _rows.ForEach(r => r.Parent = null);
                _rows.Clear();
            }
        }

        /// <summary>The popups shown in their layer over the window, the top one last.</summary>
        private static IReadOnlyList<Page> Popups => Renvetor.ELLETEC.Mobile.Core.Services.MopupService.Instance.PopupStack;

        /// <summary>The page on screen: the top popup first, then the top modal page, else the page the shell or navigation shows.</summary>
        private static Page CurrentPage()
        {
            var window = Application.Current?.Windows.FirstOrDefault();
            var root = window?.Page;
            if (root == null)
                return null;
            var modal = Popups.LastOrDefault() ?? window.Navigation.ModalStack.LastOrDefault() ?? root.Navigation.ModalStack.LastOrDefault();
            return Shown(modal ?? root);
        }

        private static bool Modal(Page page)
        {
            return Popups.Contains(page) || page.Navigation.ModalStack.Contains(page) || Application.Current.Windows[0].Navigation.ModalStack.Contains(page);
        }

        private static Page Shown(Page page)
        {
            return page switch
            {
                Shell shell => shell.CurrentPage ?? shell,
                NavigationPage navigation => Shown(navigation.CurrentPage),
                FlyoutPage flyout => Shown(flyout.Detail),
                TabbedPage tabs => Shown(tabs.CurrentPage),
                _ => page
            };
        }

        private static void ShowPage()
        {
            var page = CurrentPage();
            if (page == null)
            {
                Phone.Print("page: no window");
                return;
            }
            Phone.Print($"page: {page.GetType().Name}{(Modal(page) ? " (popup)" : "")}{(string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\"")}");
            if (Shell.Current?.CurrentState != null)
                Phone.Print($"  route: {Shell.Current.CurrentState.Location}");
            var model = page.BindingContext;
            if (model != null && model != page)
            {
                Phone.Print($"  view model: {model.GetType().Name}");
                var commands = new List<string>();
                foreach (var property in model.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).OrderBy(p => p.Name))
                {
                    if (property.GetIndexParameters().Length > 0 || !property.CanRead)
                        continue;
                    if (typeof(ICommand).IsAssignableFrom(property.PropertyType))
                        commands.Add(property.Name);
                    else if (Shows(property.PropertyType))
                        Phone.Print($"    {property.Name} = {Format(Value(property, model), 0)}");
                }
                if (commands.Count > 0)
                    Phone.Print($"    commands: {string.Join(", ", commands)}");
            }
            // What the screen shows: texts, fields, switches and the like, buttons, the rows of its lists, the shell's tabs.
            foreach (var element in Views(page).Where(Visible))
            {
                if (element is Label label && !string.IsNullOrWhiteSpace(label.Text ?? label.FormattedText?.ToString()))
                    Phone.Print($"    text: {Readable(label.Text ?? label.FormattedText?.ToString())}");
                else if (element is InputView input)
                    Phone.Print($"    entry: [{Names(input).FirstOrDefault()}] {input.Text}");
                else if (element is WebView { Source: UrlWebViewSource web })
                {
                    Phone.Print($"    web: {web.Url}");
                    foreach (var line in WebText(web.Url))
                        Phone.Print($"      {line}");
                }
                else if (element is Picker picker)
                    Phone.Print($"    picker: [{Names(picker).FirstOrDefault()}] {picker.SelectedItem} ({string.Join(" | ", Choices(picker))})");
                else if (State(element) is (string kind, string state))
                    Phone.Print($"    {kind}: [{Names(element).FirstOrDefault()}] {state}{(element.IsEnabled ? "" : " (disabled)")}");
                else if (element is Button || Tappable(element))
                    Phone.Print($"    button: [{Readable(Regex.Replace(Describe(element), @"\s+", " "))}]{(element.IsEnabled ? "" : " (disabled)")}");
            }
            foreach (var tab in Tabs(page))
                Phone.Print($"    tab: [{tab.Title}]{(tab == Shell.Current.CurrentItem.CurrentItem ? " (selected)" : "")}");
        }

        /// <summary>What a switch, check box, radio button or slider shows: its kind and its state or value; else null.</summary>
        private static (string Kind, string State)? State(View view)
        {
            return view switch
            {
                Switch toggle => ("switch", toggle.IsToggled ? "on" : "off"),
                CheckBox box => ("check box", box.IsChecked ? "checked" : "unchecked"),
                RadioButton radio => ("radio button", radio.IsChecked ? "checked" : "unchecked"),
                Slider slider => ("slider", string.Format(CultureInfo.InvariantCulture, "{0} ({1} to {2})", slider.Value, slider.Minimum, slider.Maximum)),
                _ => null
            };
        }

        /// <summary>The tabs of the shell's tab bar when the page on screen shows it (no popup over it).</summary>
        private static IReadOnlyList<ShellSection> Tabs(Page page)
        {
            var item = Shell.Current?.CurrentItem;
            var shown = item?.Items.Count > 1 && !Modal(page) && Shell.GetTabBarIsVisible(page);
            return shown ? ((IShellItemController)item).GetItems() : Array.Empty<ShellSection>();
        }

        private static void Set(string name, string text)
        {
            // A popup without a view model takes what is typed in it through its own properties.
            var model = CurrentPage()?.BindingContext ?? CurrentPage();
            var property = model?.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
            if (property == null || !property.CanWrite)
            {
                Phone.Print($"set: the view model has no settable {name}");
                return;
            }
            property.SetValue(model, ConvertTo(text, property.PropertyType));
            Phone.Print($"set: {property.Name} = {Format(property.GetValue(model), 0)}");
        }

        private static void Tap(string name, string text)
        {
            var page = CurrentPage();
            var model = page?.BindingContext;
            var shown = text == null ? name : name + " " + text;
            // The views on screen, their rows built once, when first looked at.
            var onScreen = new Lazy<List<View>>(() => OnScreen(page));
            // A command named without its "Command" (tap Send) gives way to what the screen shows so named, as a finger taps it.
            var property = model?.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase)
                ?? (model?.GetType().GetProperty(name + "Command", BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase) is PropertyInfo suffixed
                    && Find(onScreen.Value, page, name, shown) == null ? suffixed : null);
            if (property != null && property.GetValue(model) is ICommand command)
            {
                var type = command.GetType();
                var argumentType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                var argument = text == null ? null
                    : argumentType == typeof(object) ? Argument(onScreen.Value, model, command, text)
                    : Simple(argumentType) ? ConvertTo(text, argumentType) : Item(model, text, argumentType);
                if (!command.CanExecute(argument))
                {
                    Phone.Print($"tap: {property.Name} is disabled");
                    return;
                }
                command.Execute(argument);
                return;
            }
            // A tab of the shell's tab bar, by its title: the bar proposes it to the shell (whose navigating handler may cancel).
            var tab = Tabs(page).FirstOrDefault(t => Same(t.Title, shown));
            if (tab != null)
            {
                ((IShellItemController)Shell.Current.CurrentItem).ProposeSection(tab);
                return;
            }
            // What the screen shows so named, else, of several alike, the one named by the first words in the row or under
            // the heading that shows the rest.
            var views = onScreen.Value;
            var view = Find(views, page, name, shown) ?? Alike(views, shown);
            // A switch or check box turns over and a radio button is picked, as under a finger, unless disabled.
            if (Toggle(view))
            {
                if (view.IsEnabled && view is Switch toggle)
                    toggle.IsToggled = !toggle.IsToggled;
                else if (view.IsEnabled && view is CheckBox box)
                    box.IsChecked = !box.IsChecked;
                else if (view.IsEnabled)
                    ((RadioButton)view).IsChecked = true;
                Phone.Print($"tap: {State(view).Value.Kind} [{Names(view).FirstOrDefault()}] {State(view).Value.State}{(view.IsEnabled ? "" : " (disabled)")}");
                return;
            }
            if (view is IButtonController button)
            {
                button.SendPressed();
                button.SendReleased();
                button.SendClicked();
                return;
            }
            var recognizer = view?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (recognizer != null)
            {
                typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(recognizer, new object[] { view, null });
                return;
            }
            Phone.Print($"tap: no command or button {name}");
        }

        /// <summary>
        /// A button, switch, check box, radio button or tappable view that the screen shows (a row of a list too), by its
        /// x:Name or its text or label (which may have several words; an enabled one first), else the innermost one holding a
        /// label of that text, else the tap target without text beside such a label, else by its AutomationId.
        /// </summary>
        private static View Find(List<View> views, Page page, string name, string shown)
        {
            var named = page == null ? null : Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(page)?.FindByName(name) as View;
            return (views.Contains(named) && Target(named) ? named : null)
                ?? views.OrderBy(v => !v.IsEnabled).FirstOrDefault(v => Target(v) && Named(v, shown))
                ?? views.LastOrDefault(v => Target(v) && v.GetVisualTreeDescendants().OfType<Label>().Any(l => Same(l.Text, shown)))
                ?? Beside(views, shown)
                ?? views.FirstOrDefault(v => Target(v) && v.AutomationId == name);
        }

        /// <summary>A text as page prints it: an icon font's glyph (a private-use character) as its code, \uf00c.</summary>
        private static string Readable(string text)
        {
            return Regex.Replace(text, @"[\uE000-\uF8FF]", m => $"\\u{(int)m.Value[0]:x4}");
        }

        /// <summary>The text of the web page a web view loads, a line for each block (title, paragraph) as it shows them.</summary>
        private static IEnumerable<string> WebText(string url)
        {
            string html;
            try
            {
                using var client = new HttpClient();
                html = client.GetStringAsync(url).GetAwaiter().GetResult();
            }
            catch (HttpRequestException e)
            {
                return new[] { $"(the page can't be loaded: {e.Message})" };
            }
            var body = Regex.Replace(html, @"(?s)^.*<body[^>]*>|</body>.*$", "");
            var text = Regex.Replace(Regex.Replace(body, @"</?(p|h\d|div|li|br|tr)\b[^>]*>", "\n"), "<[^>]*>", "");
            return text.Split('\n').Select(l => WebUtility.HtmlDecode(l).Trim()).Where(l => l.Length > 0);
        }

        private static bool Tappable(View view)
        {
            return view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        }

        /// <summary>Whether a finger's tap works a view: a button, a tappable view, a switch, check box or radio button.</summary>
        private static bool Target(View view)
        {
            return view is Button || Toggle(view) || Tappable(view);
        }

        private static bool Toggle(View view)
        {
            return view is Switch or CheckBox or RadioButton;
        }

        /// <summary>Whether a view is known by a text: its description, or for a switch, check box or radio button its label.</summary>
        private static bool Named(View view, string text)
        {
            return Same(Describe(view), text) || (Toggle(view) && Names(view).Any(n => Same(n, text)));
        }

        /// <summary>
        /// The tap target holding no text beside a label of a text (a clear view laid over a row, which takes the finger's tap
        /// there): in the nearest of the label's three closest holders that has one.
        /// </summary>
        private static View Beside(List<View> views, string text)
        {
            return views.OfType<Label>().Where(l => Same(l.Text, text))
                .SelectMany(l => Holders(l).Select(h => h.GetVisualTreeDescendants().OfType<View>()
                    .FirstOrDefault(v => Tappable(v) && views.Contains(v) && !v.GetVisualTreeDescendants().OfType<Label>().Any())))
                .FirstOrDefault(v => v != null);
        }

        /// <summary>
        /// Of several alike (an icon in each row of a list, a switch under each heading), the one that the first words of a
        /// line name, in the row or under the heading that shows the rest: the one whose nearest holder shows that text, the
        /// closest after it first.
        /// </summary>
        private static View Alike(List<View> views, string line)
        {
            foreach (var space in Regex.Matches(line, " ").Reverse())
            {
                var (name, row) = (line.Substring(0, space.Index), line.Substring(space.Index + 1));
                var texts = views.OfType<Label>().Where(l => Same(l.Text, row)).ToList();
                var alike = views.Where(v => Target(v) && (Named(v, name) || v.GetVisualTreeDescendants().OfType<Label>().Any(l => Same(l.Text, name)))).ToList();
                int Depth(View view)
                {
                    var depth = 0;
                    for (Element e = view; e is View holder; e = e.Parent, depth++)
                    {
                        var inside = holder.GetVisualTreeDescendants();
                        if (texts.Any(inside.Contains))
                            return depth;
                    }
                    return -1;
                }
                int After(View view)
                {
                    var at = views.IndexOf(view);
                    var text = texts.Select(t => views.IndexOf(t)).Where(i => i < at).DefaultIfEmpty(-1).Max();
                    return text < 0 ? int.MaxValue : at - text;
                }
                var found = alike.Where(v => !alike.Any(a => a != v && v.GetVisualTreeDescendants().Contains(a)))
                    .Select(v => (View: v, Depth: Depth(v), After: After(v))).Where(v => v.Depth >= 0)
                    .OrderBy(v => v.Depth).ThenBy(v => v.After).FirstOrDefault().View;
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>A button's text, else a view's x:Name, else the first text inside it.</summary>
        private static string Describe(View view)
        {
            if (view is Button button && !string.IsNullOrEmpty(button.Text))
                return button.Text;
            if (!string.IsNullOrEmpty(view.StyleId))
                return view.StyleId;
            // An icon font's glyph is no letter: the row is named by its first text.
            return view.GetVisualTreeDescendants().OfType<Label>().Select(l => l.Text).FirstOrDefault(t => t != null && t.Any(char.IsLetterOrDigit)) ?? view.GetType().Name;
        }

        private static void Watch(Task task, string what)
        {
            task.ContinueWith(t => Phone.Print($"{what}: {t.Exception.GetBaseException().Message}"), TaskContinuationOptions.OnlyOnFaulted);
        }

        private static bool Shows(Type type)
        {
            if (type == typeof(string) || typeof(IEnumerable).IsAssignableFrom(type))
                return true;
            return !type.IsInterface && !typeof(Element).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type);
        }

        private static object Value(PropertyInfo property, object owner)
        {
            try
            {
                return property.GetValue(owner);
            }
            catch (TargetInvocationException e)
            {
                return $"<{e.InnerException?.GetType().Name}>";
            }
        }

        private static string Format(object value, int depth)
        {
            switch (value)
            {
                case null:
                    return "null";
                case string text:
                    return depth == 0 ? $"\"{text}\"" : text;
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                case bool or char or Enum or Type:
                    return value.ToString();
                case IEnumerable items:
                    var list = items.Cast<object>().ToList();
                    var first = list.Take(3).Select(i => Format(i, depth + 1));
                    return depth > 0 ? $"[{list.Count}]" : $"[{list.Count}] {string.Join(" | ", first)}";
            }
            if (depth > 1)
                return value.GetType().Name;
            var fields = value.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetIndexParameters().Length == 0 && (p.PropertyType.IsValueType || p.PropertyType == typeof(string)))
                .Select(p => (p.Name, Value: Value(p, value)))
                .Where(p => p.Value != null && !(p.Value is string s && s.Length == 0))
                .Take(8)
                .Select(p => $"{p.Name}={Format(p.Value, depth + 1)}");
            var shown = $"{value.GetType().Name} {{ {string.Join(", ", fields)} }}";
            return shown.Length > 300 ? shown.Substring(0, 300) + "…" : shown;
        }

        private static bool Simple(Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            return target == typeof(string) || target == typeof(object) || target.IsPrimitive || target.IsEnum || target == typeof(decimal)
                || target == typeof(Guid) || target == typeof(DateTime) || target == typeof(TimeSpan);
        }

        /// <summary>
        /// The item of the view model's lists (or of the groups in them, or of a list inside an item) that a row on screen
        /// shows, found by the text of one of its properties, as the user taps the row that shows that text (the innermost,
        /// latest one); null if none (for an object parameter), else an error.
        /// </summary>
        private static object Item(object model, string text, Type type)
        {
            var items = new List<object>();
            void Add(IEnumerable list, int depth)
            {
                foreach (var item in list.Cast<object>().Where(i => i is not Element))
                {
                    items.Add(item);
                    if (depth < 2)
                        Lists(item).ForEach(l => Add(l, depth + 1));
                }
            }
            Lists(model).ForEach(l => Add(l, 0));
            var found = items.Where(type.IsInstanceOfType).LastOrDefault(i => i is not string && ShowsText(i, text));
            if (found == null && type != typeof(object))
                throw new ArgumentException($"no {type.Name} showing \"{text}\"");
            return found;
        }

        /// <summary>The public lists of an object (a group is a list itself).</summary>
        private static List<IEnumerable> Lists(object owner)
        {
            var lists = owner.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetIndexParameters().Length == 0 && p.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(p.PropertyType))
                .Select(p => Value(p, owner) as IEnumerable).Where(l => l != null).ToList();
            if (owner is IEnumerable group && owner is not string)
                lists.Add(group);
            return lists;
        }

        /// <summary>Whether a value is the text, or an item one of whose texts is.</summary>
        private static bool ShowsText(object value, string text)
        {
            return value is string shown ? Same(shown, text) : value != null && value.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Any(p => p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0 && Same(Value(p, value) as string, text));
        }

        /// <summary>Texts compared as read: case and runs of white space (line breaks too) aside.</summary>
        private static bool Same(string shown, string text)
        {
            return shown != null && text != null
                && string.Equals(Regex.Replace(shown.Trim(), @"\s+", " "), Regex.Replace(text.Trim(), @"\s+", " "), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// What a command that takes any object gets for a text: the parameter of the view on screen bound to it that shows
        /// the text (as tapping that view gives), else the item of the view model's lists that shows it, else the text.
        /// </summary>
        private static object Argument(List<View> views, object model, ICommand command, string text)
        {
            var bound = views.SelectMany(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Where(r => r.Command == command)
                    .Select(r => (View: v, Parameter: r.CommandParameter))
                    .Append(v is Button b && b.Command == command ? (View: v, Parameter: b.CommandParameter) : default))
                .LastOrDefault(p => p.View != null && (ShowsText(p.Parameter, text) || p.View.GetVisualTreeDescendants().OfType<Label>().Any(l => Same(l.Text, text))));
            return bound.View != null ? bound.Parameter : Item(model, text, typeof(object)) ?? text;
        }

        /// <summary>
        /// The views on screen: the page's, then the rows of its lists, made from the list's item template for each item as
        /// the platform shows them (the stand-in has no platform that does; they are let go after the command).
        /// </summary>
        private static List<View> Views(Page page)
        {
            var views = page.GetVisualTreeDescendants().OfType<View>().ToList();
            for (var i = 0; i < views.Count; i++)
            {
                if (views[i] is not ItemsView list || !Visible(list))
                    continue;
                var items = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                // A list without items shows its EmptyView (a view, else its text).
                if (items.Count == 0 && list.EmptyView != null)
                {
                    var empty = list.EmptyView as View ?? new Label { Text = list.EmptyView.ToString() };
                    empty.Parent ??= list;
                    views.AddRange(empty.GetVisualTreeDescendants().OfType<View>());
                }
                foreach (var item in items)
                {
                    var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
                    var row = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                    row.BindingContext = item;
                    row.Parent = list;
                    _rows.Add(row);
                    views.AddRange(row.GetVisualTreeDescendants().OfType<View>());
                }
            }
            return views;
        }

        /// <summary>The views that the screen shows (the page's and the rows of its lists that are visible).</summary>
        private static List<View> OnScreen(Page page)
        {
            return page == null ? new List<View>() : Views(page).Where(Visible).ToList();
        }

        /// <summary>Whether a view and all that hold it are visible.</summary>
        private static bool Visible(Element element)
        {
            for (var e = element; e is VisualElement visual; e = e.Parent)
            {
                if (!visual.IsVisible)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The names a user knows a field by: its placeholder or title (a radio button's text), the label by it (in the nearest
        /// of its three closest holders that has a word: the last before the field, else the first), its AutomationId and its
        /// x:Name.
        /// </summary>
        private static IEnumerable<string> Names(View field)
        {
            var label = Holders(field).Select(h =>
            {
                var around = h.GetVisualTreeDescendants().ToList();
                var labels = around.OfType<Label>().Where(l => l.Text != null && l.Text.Any(char.IsLetter)).ToList();
                return (labels.LastOrDefault(l => around.IndexOf(l) < around.IndexOf(field)) ?? labels.FirstOrDefault())?.Text;
            }).FirstOrDefault(t => t != null);
            var names = new[] { (field as InputView)?.Placeholder, (field as Picker)?.Title, (field as RadioButton)?.Content as string, label, field.AutomationId, field.StyleId };
            return names.Where(n => !string.IsNullOrWhiteSpace(n)).Select(n => Regex.Replace(n, @"\s+", " ").Trim().TrimEnd('*', ':', ' '));
        }

        /// <summary>The three closest holders of a view.</summary>
        private static List<Element> Holders(View view)
        {
            var holders = new List<Element>();
            for (var e = view.Parent; e is View && holders.Count < 3; e = e.Parent)
                holders.Add(e);
            return holders;
        }

        /// <summary>The visible field of a type whose name starts the line (the longest), and the rest of the line.</summary>
        private static (T Field, string Text) Field<T>(string line)
            where T : View
        {
            var found = Views(CurrentPage()).OfType<T>().Where(Visible)
                .SelectMany(f => Names(f).Select(n => (Field: f, Name: n)))
                .Where(f => string.Equals(line, f.Name, StringComparison.OrdinalIgnoreCase) || line.StartsWith(f.Name + " ", StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(f => f.Name.Length).FirstOrDefault();
            return (found.Field, found.Field == null ? null : line.Substring(found.Name.Length).Trim());
        }

        /// <summary>
        /// Types into an entry as the user does: it takes the focus, is cleared, gets the text a letter at a time, loses the
        /// focus. Pasted, the text comes in one change, as the keyboard's paste or a code's autofill puts it in (the app's
        /// text-changed commands skip a change that comes within a second of the last).
        /// </summary>
        private static void TypeInto(string line, bool paste)
        {
            var (field, text) = Field<InputView>(line);
            if (field == null)
            {
                Phone.Print($"{(paste ? "paste" : "type")}: no field on screen starts \"{line}\"");
                return;
            }
            ((IView)field).IsFocused = true;
            if (paste)
            {
                field.Text = text;
            }
            else
            {
                field.Text = string.Empty;
                for (var i = 1; i <= text.Length; i++)
                    field.Text = text.Substring(0, i);
            }
            ((IView)field).IsFocused = false;
            Phone.Print($"{(paste ? "paste" : "type")}: {Names(field).First()} = \"{field.Text}\"");
        }

        /// <summary>Chooses a picker's item by its text, as the user picks it from the picker's list.</summary>
        private static void Choose(string line)
        {
            var (picker, text) = Field<Picker>(line);
            var item = picker == null ? null : (picker.ItemsSource?.Cast<object>() ?? picker.Items).LastOrDefault(i => ShowsText(i, text));
            if (item == null)
            {
                Phone.Print(picker == null ? $"choose: no picker on screen starts \"{line}\"" : $"choose: {Names(picker).First()} has no \"{text}\" ({string.Join(" | ", Choices(picker))})");
                return;
            }
            ((IView)picker).IsFocused = true;
            picker.SelectedItem = item;
            ((IView)picker).IsFocused = false;
            Phone.Print($"choose: {Names(picker).First()} = {picker.SelectedItem}");
        }

        /// <summary>Moves a slider to a value as a finger drags it there: the drag starts, the value changes, the drag ends.</summary>
        private static void Slide(string line)
        {
            var (slider, text) = Field<Slider>(line);
            if (slider == null || !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
            {
                Phone.Print($"slide: no slider on screen starts \"{line}\" and a number follows");
                return;
            }
            ((ISlider)slider).DragStarted();
            slider.Value = value;
            ((ISlider)slider).DragCompleted();
            Phone.Print($"slide: {Names(slider).First()} = {slider.Value.ToString(CultureInfo.InvariantCulture)}");
        }

        private static IEnumerable<string> Choices(Picker picker)
        {
            return picker.ItemsSource != null ? picker.ItemsSource.Cast<object>().Select(i => Format(i, 1)) : picker.Items;
        }

        /// <summary>
        /// Hands a push message to the app's Firebase messaging service as Firebase does: its data, KEY=VALUE pairs (a
        /// value may have several words).
        /// </summary>
        private static void Push(string line)
        {
            var push = new global::Android.OS.Bundle();
            foreach (Match pair in Regex.Matches(line, @"(\S+?)=(.*?)(?=\s+\S+?=|$)"))
                push.PutString(pair.Groups[1].Value, pair.Groups[2].Value.Trim());
            // The service whose manifest entry takes Firebase's messaging event.
            var service = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == typeof(global::Firebase.Messaging.FirebaseMessagingService).Assembly.GetName().Name))
                .SelectMany(a => a.GetTypes())
                .First(t => t.IsSubclassOf(typeof(global::Firebase.Messaging.FirebaseMessagingService))
                    && t.GetCustomAttributes<global::Android.App.IntentFilterAttribute>().Any(f => f.Actions.Contains("com.google.firebase.MESSAGING_EVENT")));
            Phone.Print($"push: {push} to {service.Name}");
            ((global::Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(service)).OnMessageReceived(new global::Firebase.Messaging.RemoteMessage(push));
        }

        private static object ConvertTo(string text, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (text == null || (text == "null" && (!type.IsValueType || target != type)))
                return target.IsValueType && target == type ? Activator.CreateInstance(type) : null;
            if (target == typeof(string) || target == typeof(object))
                return text;
            if (target.IsEnum)
                return Enum.Parse(target, text, true);
            if (target == typeof(Guid))
                return Guid.Parse(text);
            if (target == typeof(DateTime))
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            if (target == typeof(TimeSpan))
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            return Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
        }
    }
}
