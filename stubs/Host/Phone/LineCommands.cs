// Phone stand-in host: the touch screen as line commands. page shows the page on screen and its view model;
// set, tap, go and back act on it; quit ends the host.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;

namespace PowerSnap.Host
{
    public static class LineCommands
    {
        private const string Help = "commands: page | set NAME VALUE | tap NAME [ARG] | go ROUTE | back | quit";

        /// <summary>Runs one line command on the main thread.</summary>
        public static void Execute(string line)
        {
            var parts = (line ?? "").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var command = parts.Length > 0 ? parts[0].ToLowerInvariant() : "";
            var name = parts.Length > 1 ? parts[1] : null;
            var argument = parts.Length > 2 ? parts[2] : null;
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
                    case "go" when name != null:
                        Watch(Shell.Current.GoToAsync(name), "go " + name);
                        break;
                    case "back":
                        var window = Application.Current.Windows.FirstOrDefault();
                        if (!(((IWindow)window)?.BackButtonClicked() ?? false))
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
        }

        /// <summary>The page on screen: the top modal page or popup first, else the page the shell or navigation shows.</summary>
        private static Page CurrentPage()
        {
            var window = Application.Current?.Windows.FirstOrDefault();
            var root = window?.Page;
            if (root == null)
                return null;
            var modal = window.Navigation.ModalStack.LastOrDefault() ?? root.Navigation.ModalStack.LastOrDefault();
            return Shown(modal ?? root);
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
            var modal = page.Navigation.ModalStack.Contains(page) || Application.Current.Windows[0].Navigation.ModalStack.Contains(page);
            Phone.Print($"page: {page.GetType().Name}{(modal ? " (popup)" : "")}{(string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\"")}");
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
            if (modal || model == null || model == page)
            {
                foreach (var element in page.GetVisualTreeDescendants().OfType<VisualElement>().Where(e => e.IsVisible))
                {
                    if (element is Label label && !string.IsNullOrWhiteSpace(label.Text ?? label.FormattedText?.ToString()))
                        Phone.Print($"    text: {label.Text ?? label.FormattedText?.ToString()}");
                    else if (element is Button || (element is View view && Tappable(view)))
                        Phone.Print($"    button: [{Describe((View)element)}]");
                }
            }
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
            var property = model?.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase)
                ?? model?.GetType().GetProperty(name + "Command", BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
            if (property != null && property.GetValue(model) is ICommand command)
            {
                var type = command.GetType();
                var argumentType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                var argument = text == null ? null : Simple(argumentType) ? ConvertTo(text, argumentType) : Item(model, text, argumentType);
                if (!command.CanExecute(argument))
                {
                    Phone.Print($"tap: {property.Name} is disabled");
                    return;
                }
                command.Execute(argument);
                return;
            }
            // A button or a tappable view of a popup or of a page without a view model, by its x:Name or its text (which may
            // have several words), else the innermost one holding a label of that text, else by its AutomationId.
            var views = page?.GetVisualTreeDescendants().OfType<View>().ToList() ?? new List<View>();
            var shown = text == null ? name : name + " " + text;
            var view = (page == null ? null : Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(page)?.FindByName(name)) as View
                ?? views.FirstOrDefault(v => (v is Button || Tappable(v)) && string.Equals(Describe(v), shown, StringComparison.OrdinalIgnoreCase))
                ?? views.LastOrDefault(v => (v is Button || Tappable(v)) && v.GetVisualTreeDescendants().OfType<Label>().Any(l => string.Equals(l.Text, shown, StringComparison.OrdinalIgnoreCase)))
                ?? views.FirstOrDefault(v => (v is Button || Tappable(v)) && v.AutomationId == name);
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

        private static bool Tappable(View view)
        {
            return view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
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
        /// The item of the view model's lists (or of the groups in them) that a row on screen shows, found by the text of one
        /// of its properties, as the user taps the row that shows that text.
        /// </summary>
        private static object Item(object model, string text, Type type)
        {
            var lists = model.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetIndexParameters().Length == 0 && p.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(p.PropertyType))
                .Select(p => Value(p, model) as IEnumerable).Where(l => l != null).ToList();
            var items = lists.SelectMany(l => l.Cast<object>()).ToList();
            items.AddRange(items.OfType<IEnumerable>().Where(g => g is not string).SelectMany(g => g.Cast<object>()).ToList());
            var item = items.Where(type.IsInstanceOfType).FirstOrDefault(i => i.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Any(p => p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0
                    && string.Equals(Value(p, i) as string, text, StringComparison.OrdinalIgnoreCase)));
            if (item == null)
                throw new ArgumentException($"no {type.Name} showing \"{text}\"");
            return item;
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
