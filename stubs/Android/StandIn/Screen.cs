// Stand-in only (no such class in Mono.Android or Xamarin.Forms.Platform.Android): the stand-in
// phone's screen, in text. It shows the status bar's notifications, then the top dialog (an
// alert, action sheet or prompt of Page.DisplayAlert/ActionSheet/Prompt, a picker's dialog, a
// settings screen of the phone), else the displayed page: the modal top, else the main page, down
// through navigation, tabbed and flyout pages to what is visible. Items one can act on get a
// number: (#n) to tap, [#n] to type, pick, set or toggle. The screen is printed between delimiter
// lines whenever what it shows changes (checked every 200 ms on the main thread), and it runs the
// typed commands on the main thread. It also sends pages Appearing/Disappearing as they come and go.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Android.StandIn
{
    internal sealed partial class Screen
    {
        /// <summary>
        /// Each Refresh rebuilds the whole text from scratch. Render clears the numbered items and
        /// lists the notifications first. It then shows either the last opened dialog (dialogs
        /// works as a stack) or, unless the app is in the background, the top page walked element
        /// by element. Any picker whose dialog is open comes last. The text is printed only when it
        /// differs from the last printed text. An item's number is its 1-based place in items at
        /// that render, so a number always refers to the latest render. Attach must run before any
        /// page shows. Stop ends the timer and the main looper, after which Refresh does nothing.
        /// </summary>
        public const string BeginLine = "----- screen -----";
        public const string EndLine = "----- end -----";

        sealed class Item
        {
            public bool Enabled = true;
            public Action Tap;
            public Action<string> Type;
            public Action Toggle;
            public Action<string> Pick;
            public Action<DateTime> Date;
            public Action<TimeSpan> Time;
            public Action<string> Draw;
        }

        sealed class Dialog
        {
            public string Title;
            public string Message;
            public string Placeholder;
            public string Text;
            public bool HasEntry;
            public readonly List<(string text, Action action)> Buttons = new List<(string, Action)>();
            public Action Back;
        }

        sealed class Posted
        {
            public int Id;
            public global::Android.App.Notification Notification;
        }

        readonly MainLooper looper;
        readonly Timer poll;
        readonly List<Dialog> dialogs = new List<Dialog>();
        readonly List<Posted> notifications = new List<Posted>();
        readonly List<VisualElement> openPickers = new List<VisualElement>();
        readonly ConditionalWeakTable<WebView, WebViewRenderer> renderers = new ConditionalWeakTable<WebView, WebViewRenderer>();
        readonly ConditionalWeakTable<VisualElement, object> focusHandled = new ConditionalWeakTable<VisualElement, object>();
        readonly ConditionalWeakTable<Cell, object> appearedCells = new ConditionalWeakTable<Cell, object>();
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> realizedItems = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        List<Page> attached = new List<Page>();
        List<Item> items = new List<Item>();
        List<string> lines;
        Xamarin.Forms.Application app;
        string printed;
        bool stopped;

        internal Screen(MainLooper looper)
        {
            this.looper = looper;
            // The screen is redrawn by a 200 ms timer posted to the main thread, where
            // Xamarin.Forms' Android renderers redraw on each property change. As a result, a
            // change appears up to about 200 ms late, and a change that is undone between two
            // polls is never printed.
            poll = new Timer(_ => looper.Post(Refresh), null, 200, 200);
        }

        /// <summary>Main thread: the app's pages go on the screen; its alerts come to it.</summary>
        internal void Attach(Xamarin.Forms.Application application)
        {
            app = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => looper.Post(() => ShowAlert(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => looper.Post(() => ShowActionSheet(args)));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => looper.Post(() => ShowPrompt(args)));
            Refresh();
        }

        internal void Stop()
        {
            if (stopped)
                return;
            stopped = true;
            poll.Dispose();
            looper.Quit();
        }

        internal bool Stopped => stopped;

        /// <summary>Main thread: checks what the screen shows and prints it when it changed.</summary>
        internal void Refresh()
        {
            if (stopped)
                return;
            UpdateAttachedPages();
            string text = Render();
            if (text != printed)
                Print(text);
        }

        void Print(string text)
        {
            printed = text;
            Phone.Print(BeginLine + "\n" + text + EndLine + "\n");
        }

        // ---- Notifications, dialogs ----

        internal void PostNotification(int id, global::Android.App.Notification notification)
        {
            notifications.RemoveAll(n => n.Id == id);
            notifications.Add(new Posted { Id = id, Notification = notification });
            Refresh();
        }

        void ShowAlert(AlertArguments args)
        {
            var dialog = new Dialog { Title = args.Title, Message = args.Message, Back = () => args.SetResult(false) };
            if (args.Cancel != null)
                dialog.Buttons.Add((args.Cancel, () => args.SetResult(false)));
            if (args.Accept != null)
                dialog.Buttons.Add((args.Accept, () => args.SetResult(true)));
            Open(dialog);
        }

        void ShowActionSheet(ActionSheetArguments args)
        {
            var dialog = new Dialog { Title = args.Title, Back = () => args.SetResult(args.Cancel) };
            if (args.Destruction != null)
                dialog.Buttons.Add((args.Destruction, () => args.SetResult(args.Destruction)));
            foreach (string button in args.Buttons ?? Enumerable.Empty<string>())
            {
                string chosen = button;
                dialog.Buttons.Add((button, () => args.SetResult(chosen)));
            }
            if (args.Cancel != null)
                dialog.Buttons.Add((args.Cancel, () => args.SetResult(args.Cancel)));
            Open(dialog);
        }

        void ShowPrompt(PromptArguments args)
        {
            var dialog = new Dialog { Title = args.Title, Message = args.Message, HasEntry = true, Placeholder = args.Placeholder, Text = args.InitialValue ?? "", Back = () => args.SetResult(null) };
            dialog.Buttons.Add((args.Cancel, () => args.SetResult(null)));
            dialog.Buttons.Add((args.Accept, () => args.SetResult(dialog.Text)));
            Open(dialog);
        }

        /// <summary>The phone's request to exempt a package from battery optimization.</summary>
        internal void ShowBatteryOptimizationRequest(string package)
        {
            var dialog = new Dialog { Title = "Let app always run in background?", Message = "Allowing " + package + " to always run in background may reduce battery life." };
            dialog.Buttons.Add(("Deny", null));
            dialog.Buttons.Add(("Allow", () => Phone.SetBatteryOptimized(package, false)));
            OpenSystemScreen(dialog);
        }

        /// <summary>The phone's security settings: its screen lock.</summary>
        internal void ShowSecuritySettings()
        {
            bool secure = Phone.GetSetting("screen_lock") == "pin";
            var dialog = new Dialog { Title = "Security", Message = "Screen lock: " + (secure ? "PIN" : "None") };
            if (!secure)
                dialog.Buttons.Add(("Set screen lock (PIN)", () => Phone.SetSetting("screen_lock", "pin")));
            dialog.Buttons.Add(("Done", null));
            OpenSystemScreen(dialog);
        }

        // A settings screen is another app's activity: the app is stopped under it and
        // restarted when it closes.
        void OpenSystemScreen(Dialog dialog)
        {
            Phone.SendToBackground();
            for (int i = 0; i < dialog.Buttons.Count; i++)
            {
                var action = dialog.Buttons[i].action;
                dialog.Buttons[i] = (dialog.Buttons[i].text, () =>
                {
                    action?.Invoke();
                    Phone.BringToFront();
                });
            }
            dialog.Back = Phone.BringToFront;
            Open(dialog);
        }

        void Open(Dialog dialog)
        {
            dialogs.Add(dialog);
            Refresh();
        }

        void Close(Dialog dialog, Action action)
        {
            dialogs.Remove(dialog);
            action?.Invoke();
        }

        // ---- Pages coming and going ----

        Page TopPage()
        {
            var main = app?.MainPage;
            return main?.Navigation?.ModalStack?.LastOrDefault() ?? main;
        }

        void UpdateAttachedPages()
        {
            if (app == null)
                return;
            var chain = new List<Page>();
            for (Page page = TopPage(); page != null; page = Shown(page))
                chain.Add(page);
            foreach (var gone in attached.Where(p => !chain.Contains(p)).Reverse().ToList())
                ((IPageController)gone).SendDisappearing();
            var before = attached;
            attached = chain;
            foreach (var come in chain.Where(p => !before.Contains(p)))
            {
                // A page with a renderer is platform-enabled: its alerts queued till then go out.
                ((IVisualElementController)come).IsPlatformEnabled = true;
                ((IPageController)come).SendAppearing();
            }
        }

        static Page Shown(Page page)
        {
            switch (page)
            {
                case NavigationPage navigation:
                    return navigation.CurrentPage;
                case FlyoutPage flyout:
                    return flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                case TabbedPage tabbed:
                    return tabbed.CurrentPage;
                case CarouselPage carousel:
                    return carousel.CurrentPage;
                default:
                    return null;
            }
        }

        /// <summary>Main thread: the back key for the app's pages; false when they leave it unhandled.</summary>
        internal bool SendBackToPages()
        {
            var main = app?.MainPage;
            var modal = main?.Navigation?.ModalStack?.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                    main.Navigation.PopModalAsync();
                return true;
            }
            return main?.SendBackButtonPressed() == true;
        }

        // ---- Rendering ----

        string Render()
        {
            items = new List<Item>();
            lines = new List<string>();
            foreach (var posted in notifications.ToList())
            {
                var n = posted.Notification;
                Add("[notification] " + n.Title + ": " + n.Text, new Item
                {
                    Tap = () =>
                    {
                        if (n.AutoCancel)
                            notifications.Remove(posted);
                        n.ContentIntent?.Send();
                    }
                }, true);
            }
            if (dialogs.Count > 0)
                RenderDialog(dialogs[dialogs.Count - 1]);
            else if (Phone.InBackground || app == null)
                lines.Add("[home screen: the app is not in front; `resume` brings it back]");
            else if (TopPage() != null)
                RenderPage(TopPage(), lines);
            var pickers = openPickers.Where(p => p.IsFocused).ToList();
            openPickers.RemoveAll(p => !p.IsFocused);
            foreach (var picker in pickers)
            {
                lines.Add("--- " + (picker is DatePicker ? "date" : picker is TimePicker ? "time" : "picker") + " dialog ---");
                WalkContent(picker, lines);
            }
            var text = new StringBuilder();
            foreach (string line in lines)
                text.Append(line).Append('\n');
            return text.ToString();
        }

        void RenderDialog(Dialog dialog)
        {
            lines.Add("[dialog]");
            if (!string.IsNullOrEmpty(dialog.Title))
                lines.Add("# " + dialog.Title);
            AddText(lines, dialog.Message);
            if (dialog.HasEntry)
                Add("[#] " + dialog.Placeholder + ": " + dialog.Text, new Item { Type = text => dialog.Text = text }, false);
            foreach (var (text, action) in dialog.Buttons)
                Add(text, new Item { Tap = () => Close(dialog, action) }, true);
        }

        void RenderPage(Page page, List<string> output)
        {
            var shown = Shown(page);
            if (page is TabbedPage tabbed)
            {
                foreach (var child in tabbed.Children)
                {
                    var tab = child;
                    AddTo(output, "[tab] " + child.Title + (child == tabbed.CurrentPage ? " *" : ""), new Item { Tap = () => tabbed.CurrentPage = tab }, true);
                }
            }
            if (shown != null)
            {
                RenderPage(shown, output);
                return;
            }
            if (!string.IsNullOrWhiteSpace(page.Title))
                output.Add("# " + page.Title);
            foreach (var toolbarItem in page.ToolbarItems)
            {
                var menu = toolbarItem;
                AddTo(output, "[menu] " + (menu.Text ?? menu.IconImageSource?.ToString()), new Item { Enabled = menu.IsEnabled, Tap = () => ((IMenuItemController)menu).Activate() }, true);
            }
            if (page.IsBusy)
                output.Add("[busy]");
            foreach (var child in page.LogicalChildren)
                Walk(child, output);
        }

        int Add(string text, Item item, bool tap) => AddTo(lines, text, item, tap);

        int AddTo(List<string> output, string text, Item item, bool tap)
        {
            items.Add(item);
            int number = items.Count;
            string label = tap ? "(#" + number + ") " : "[#" + number + "] ";
            // "[#] " in the text means "put the number here".
            output.Add(text.StartsWith("[#] ") ? label + text.Substring(4) : label + text + (item.Enabled ? "" : " (disabled)"));
            return number;
        }

        // An icon font's glyph (a private-use character) has no text to show: its code is shown.
        static string Glyphs(string text)
        {
            if (string.IsNullOrEmpty(text) || !text.Any(c => c >= '\uE000' && c <= '\uF8FF'))
                return text;
            var shown = new StringBuilder();
            foreach (char c in text)
                shown.Append(c >= '\uE000' && c <= '\uF8FF' ? "[icon " + ((int)c).ToString("x4") + "]" : c.ToString());
            return shown.ToString();
        }

        static void AddText(List<string> output, string text)
        {
            text = Glyphs(text);
            if (string.IsNullOrWhiteSpace(text))
                return;
            foreach (string line in text.Replace("\r", "").Split('\n'))
            {
                if (line.Trim().Length > 0)
                    output.Add(line.Trim());
            }
        }

        void Walk(Element element, List<string> output)
        {
            if (element is VisualElement visual)
            {
                HandleFocus(visual);
                if (!visual.IsVisible)
                    return;
            }
            if (element is Page page)
            {
                RenderPage(page, output);
                return;
            }
            if (element is View view && !(view is Button) && !(view is ImageButton) && !(view is RadioButton))
            {
                var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                if (taps.Count > 0)
                {
                    AddTappable(output, view, () => taps.ForEach(t => t.SendTapped(view)), view.IsEnabled, inner => WalkContent(view, inner));
                    return;
                }
            }
            WalkContent(element, output);
        }

        /// <summary>
        /// A tappable area: one line with its text, or, when it holds items of its own, a line
        /// "(#n) [tap]" and its items under it.
        /// </summary>
        void AddTappable(List<string> output, Element area, Action tap, bool enabled, Action<List<string>> content)
        {
            var item = new Item { Tap = tap, Enabled = enabled };
            items.Add(item);
            int number = items.Count;
            var inner = new List<string>();
            content(inner);
            string label = "(#" + number + ") ";
            if (items.Count == number)
            {
                string text = string.Join(" ", inner.Where(l => l.Length > 0));
                output.Add(label + (text.Length > 0 ? text : "[" + ImageName(area) + "]") + (enabled ? "" : " (disabled)"));
            }
            else
            {
                output.Add(label + "[tap]" + (enabled ? "" : " (disabled)"));
                output.AddRange(inner.Select(l => "  " + l));
            }
        }

        // A tappable area with no text is named by its first image's file.
        static string ImageName(Element area)
        {
            if (area is Image image)
                return "image " + ((image.Source as FileImageSource)?.File ?? image.Source?.ToString());
            foreach (var child in area.LogicalChildren)
            {
                string name = ImageName(child);
                if (name != "tap")
                    return name;
            }
            return "tap";
        }

        void WalkContent(Element element, List<string> output)
        {
            switch (element)
            {
                case Label label:
                    RenderLabel(label, output);
                    return;
                case Button button:
                    AddTo(output, string.IsNullOrEmpty(button.Text) ? "[button " + button.ImageSource + "]" : Glyphs(button.Text), new Item { Enabled = button.IsEnabled, Tap = () => Click(button) }, true);
                    return;
                case ImageButton imageButton:
                    AddTo(output, "[button " + imageButton.Source + "]", new Item { Enabled = imageButton.IsEnabled, Tap = () => Click(imageButton) }, true);
                    return;
                case RadioButton radio:
                    AddTo(output, (radio.IsChecked ? "(o) " : "( ) ") + radio.Content, new Item { Enabled = radio.IsEnabled, Tap = () => radio.IsChecked = true }, true);
                    return;
                case InputView input:
                    RenderInput(input, output);
                    return;
                case Switch toggle:
                    AddTo(output, "switch: " + (toggle.IsToggled ? "on" : "off"), new Item { Enabled = toggle.IsEnabled, Toggle = () => toggle.IsToggled = !toggle.IsToggled }, false);
                    return;
                case CheckBox check:
                    AddTo(output, "checkbox: " + (check.IsChecked ? "checked" : "unchecked"), new Item { Enabled = check.IsEnabled, Toggle = () => check.IsChecked = !check.IsChecked }, false);
                    return;
                case Picker picker:
                    RenderPicker(picker, output);
                    return;
                case DatePicker datePicker:
                    AddTo(output, "date: " + datePicker.Date.ToString(string.IsNullOrEmpty(datePicker.Format) ? "d" : datePicker.Format), new Item
                    {
                        Enabled = datePicker.IsEnabled,
                        Date = date => Choose(datePicker, () => datePicker.Date = date < datePicker.MinimumDate ? datePicker.MinimumDate : date > datePicker.MaximumDate ? datePicker.MaximumDate : date)
                    }, false);
                    return;
                case TimePicker timePicker:
                    AddTo(output, "time: " + DateTime.Today.Add(timePicker.Time).ToString(string.IsNullOrEmpty(timePicker.Format) ? "t" : timePicker.Format), new Item
                    {
                        Enabled = timePicker.IsEnabled,
                        Time = time => Choose(timePicker, () => timePicker.Time = time)
                    }, false);
                    return;
                case WebView web:
                    RenderWebView(web, output);
                    return;
                case ActivityIndicator indicator:
                    // A running indicator prints as a single "[busy]" line, shared with
                    // page.IsBusy; its colour and size are ignored.
                    if (indicator.IsRunning && !output.Contains("[busy]"))
                        output.Add("[busy]");
                    return;
                case ListView list:
                    RenderListView(list, output);
                    return;
                case ItemsView itemsView:
                    RenderItemsView(itemsView, output);
                    return;
                case Image _:
                case BoxView _:
                    return;
            }
            var savePng = element.GetType().GetMethod("SavePng", new[] { typeof(string) });
            if (savePng != null)
            {
                var drawing = (View)element;
                AddTo(output, "drawing", new Item { Draw = path => Draw(drawing, savePng, path) }, false);
                return;
            }
            foreach (var child in element.LogicalChildren)
                Walk(child, output);
        }

        void RenderLabel(Label label, List<string> output)
        {
            if (label.FormattedText == null)
            {
                AddText(output, label.TextType == TextType.Html ? HtmlToText(label.Text, null) : label.Text);
                return;
            }
            var text = new StringBuilder();
            foreach (var span in label.FormattedText.Spans)
            {
                var taps = span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                if (taps.Count == 0)
                {
                    text.Append(span.Text);
                    continue;
                }
                items.Add(new Item { Tap = () => taps.ForEach(t => t.SendTapped(label)) });
                text.Append("(#" + items.Count + ") ").Append(span.Text);
            }
            AddText(output, text.ToString());
        }

        void RenderInput(InputView input, List<string> output)
        {
            string placeholder = input.Placeholder ?? "";
            string text = input.Text ?? "";
            if (input is Entry entry && entry.IsPassword)
                text = new string('*', text.Length);
            AddTo(output, placeholder + ": " + text + (input.IsReadOnly ? " (read-only)" : ""), new Item
            {
                Enabled = input.IsEnabled && !input.IsReadOnly,
                Type = typed =>
                {
                    // Any typed value ends with Completed, as if the Done key were pressed. On a
                    // phone, Completed fires only when the user presses that key, and focus stays
                    // until they leave the field.
                    SetFocused(input, true);
                    input.Text = typed;
                    // The keyboard's Done key.
                    (input as IEntryController)?.SendCompleted();
                    (input as IEditorController)?.SendCompleted();
                    SetFocused(input, false);
                }
            }, false);
        }

        void RenderPicker(Picker picker, List<string> output)
        {
            var options = picker.Items.ToList();
            string selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < options.Count ? options[picker.SelectedIndex] : "";
            AddTo(output, (picker.Title ?? "picker") + ": " + selected + " {" + string.Join(" | ", options) + "}", new Item
            {
                Enabled = picker.IsEnabled,
                Pick = choice =>
                {
                    // The choice matches an option's text without regard to case, or else its
                    // 1-based position. With options {A | B | C}, "b" and "2" both select index 1.
                    // If an option's own text is "2", the text match wins.
                    int index = options.FindIndex(o => string.Equals(o, choice, StringComparison.OrdinalIgnoreCase));
                    if (index < 0 && int.TryParse(choice, out int position) && position >= 1 && position <= options.Count)
                        index = position - 1;
                    if (index < 0)
                        throw new ArgumentException("no option \"" + choice + "\"");
                    Choose(picker, () => picker.SelectedIndex = index);
                }
            }, false);
        }

        void RenderWebView(WebView web, List<string> output)
        {
            if (!renderers.TryGetValue(web, out var renderer))
            {
                Type type = Registrar.Registered.GetHandlerType(web.GetType()) ?? typeof(WebViewRenderer);
                renderer = (WebViewRenderer)Activator.CreateInstance(type, (global::Android.Content.Context)Phone.RunningActivity ?? Phone.AppContext);
                renderers.Add(web, renderer);
                renderer.SetElement(web);
            }
            AddText(output, HtmlToText(renderer.Control?.Document, url => items.Add(new Item { Tap = () => renderer.Navigate(url) })));
        }

        void RenderListView(ListView list, List<string> output)
        {
            if (list.Header is View header)
                Walk(header, output);
            else if (list.Header != null)
                AddText(output, list.Header.ToString());
            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    if (group.HeaderContent != null)
                        RenderCell(group.HeaderContent, output, null);
                    for (int i = 0; i < group.Count; i++)
                    {
                        int groupIndex = g, inGroup = i;
                        var cell = group[i];
                        RenderCell(cell, output, () => list.NotifyRowTapped(groupIndex, inGroup, cell));
                    }
                }
            }
            else
            {
                for (int i = 0; i < templated.Count; i++)
                {
                    int index = i;
                    var cell = templated[i];
                    RenderCell(cell, output, () => list.NotifyRowTapped(index, cell));
                }
            }
            if (list.Footer is View footer)
                Walk(footer, output);
            else if (list.Footer != null)
                AddText(output, list.Footer.ToString());
        }

        void RenderCell(Cell cell, List<string> output, Action tap)
        {
            // Every row is rendered and gets Appearing here, not just the rows a real list would
            // scroll into view. Each cell gets it once, on first render, and this class never
            // sends it Disappearing.
            if (!appearedCells.TryGetValue(cell, out _))
            {
                appearedCells.Add(cell, null);
                cell.SendAppearing();
            }
            Action<List<string>> content = inner =>
            {
                switch (cell)
                {
                    case ViewCell viewCell:
                        if (viewCell.View != null)
                            Walk(viewCell.View, inner);
                        break;
                    case TextCell textCell:
                        inner.Add(textCell.Text + (string.IsNullOrEmpty(textCell.Detail) ? "" : " - " + textCell.Detail));
                        break;
                    case SwitchCell switchCell:
                        AddTo(inner, switchCell.Text + ": " + (switchCell.On ? "on" : "off"), new Item { Toggle = () => switchCell.On = !switchCell.On }, false);
                        break;
                    case EntryCell entryCell:
                        AddTo(inner, entryCell.Label + " " + entryCell.Placeholder + ": " + entryCell.Text, new Item { Type = typed => entryCell.Text = typed }, false);
                        break;
                }
            };
            if (tap == null)
                content(output);
            else
                AddTappable(output, cell, tap, cell.IsEnabled, content);
        }

        void RenderItemsView(ItemsView itemsView, List<string> output)
        {
            var realized = realizedItems.GetValue(itemsView, _ => new Dictionary<object, View>());
            var source = itemsView.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var present = new HashSet<object>();
            bool grouped = itemsView is GroupableItemsView groupable && groupable.IsGrouped;
            var selectable = itemsView as SelectableItemsView;
            if (source.Count == 0)
            {
                if (itemsView.EmptyView is View emptyView)
                    Walk(emptyView, output);
                else if (itemsView.EmptyView != null)
                    AddText(output, itemsView.EmptyView.ToString());
                return;
            }
            foreach (var entry in source)
            {
                if (grouped && entry is IEnumerable group && !(entry is string))
                {
                    RenderItem(itemsView, ((GroupableItemsView)itemsView).GroupHeaderTemplate, entry, realized, present, output, null);
                    foreach (var member in group.Cast<object>())
                        RenderItem(itemsView, itemsView.ItemTemplate, member, realized, present, output, selectable);
                }
                else
                {
                    RenderItem(itemsView, itemsView.ItemTemplate, entry, realized, present, output, selectable);
                }
            }
            // A realized view is kept per item only while that item is still in ItemsSource;
            // removing the item drops its view, so re-adding it builds a new view from the
            // template.
            foreach (var gone in realized.Keys.Where(k => !present.Contains(k)).ToList())
                realized.Remove(gone);
        }

        void RenderItem(ItemsView itemsView, DataTemplate template, object item, Dictionary<object, View> realized, HashSet<object> present, List<string> output, SelectableItemsView selectable)
        {
            present.Add(item);
            Action<List<string>> content = inner =>
            {
                if (template == null)
                {
                    AddText(inner, item?.ToString());
                    return;
                }
                if (!realized.TryGetValue(item, out var view))
                {
                    var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(item, itemsView) : template;
                    view = chosen.CreateContent() as View ?? (chosen.CreateContent() as ViewCell)?.View;
                    if (view == null)
                        return;
                    view.BindingContext = item;
                    view.Parent = itemsView;
                    realized[item] = view;
                }
                Walk(view, inner);
            };
            if (selectable != null && selectable.SelectionMode != SelectionMode.None)
                AddTappable(output, itemsView, () => selectable.SelectedItem = item, itemsView.IsEnabled, content);
            else
                content(output);
        }

        // ---- Acting on items ----

        static void Click(VisualElement button)
        {
            var controller = (IButtonController)button;
            // A tap sends Pressed, Released and Clicked together on the main thread, with no time
            // between them as a real touch would have.
            controller.SendPressed();
            controller.SendReleased();
            controller.SendClicked();
        }

        static void SetFocused(VisualElement element, bool focused)
        {
            ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);
        }

        // A picker's dialog: it opens (focus), the choice is made, it closes (unfocus).
        void Choose(VisualElement picker, Action choose)
        {
            // The picker's dialog is never drawn for this choice; focus is set and cleared around
            // it, so Focused and Unfocused handlers still run.
            SetFocused(picker, true);
            choose();
            SetFocused(picker, false);
            openPickers.Remove(picker);
        }

        // Focus asked by the app: entries get the keyboard, pickers open their dialog.
        void HandleFocus(VisualElement element)
        {
            if (!(element is InputView || element is Picker || element is DatePicker || element is TimePicker) || focusHandled.TryGetValue(element, out _))
                return;
            focusHandled.Add(element, null);
            ((IVisualElementController)element).FocusChangeRequested += (sender, args) =>
            {
                SetFocused(element, args.Focus);
                if (args.Focus && !(element is InputView) && !openPickers.Contains(element))
                    openPickers.Add(element);
                // Every focus request the app makes is granted, and a picker asked for focus opens
                // its dialog on the next render.
                args.Result = true;
            };
        }

        void Draw(View drawing, MethodInfo savePng, string path)
        {
            // A drawing laid out by nobody gets the screen's width, and its requested height
            // (else a square).
            if (drawing.WidthRequest <= 0 && drawing.Width <= 0)
            {
                // With no width set, a drawing is laid out at 1080 / 2.625 ≈ 411.43 units wide.
                // Its height is HeightRequest if positive, else the same 411.43.
                double width = Phone.ScreenWidthPixels / Phone.ScreenDensity;
                drawing.Layout(new Rectangle(0, 0, width, drawing.HeightRequest > 0 ? drawing.HeightRequest : width));
            }
            savePng.Invoke(drawing, new object[] { path });
            Phone.Report("drew " + path);
        }
    }
}
