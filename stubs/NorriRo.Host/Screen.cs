// Stand-in host: reads the page on screen as text and acts on it as a user would. Each entry,
// button, toolbar item, switch, picker, tappable view, list item and map pin gets a number that the
// commands use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace NorriRo.Host
{
    public class Screen
    {
        readonly Application app;
        public List<object> Targets { get; } = new List<object>();

        public Screen(Application app) { this.app = app; }

        /// <summary>Set by the menu command: the menu is shown until one of its items is tapped.</summary>
        public bool MenuShown { get; set; }

        /// <summary>The page on screen: the menu while it is open, else the current page of the detail.</summary>
        public Page Current
        {
            get
            {
                var main = app.MainPage;
                if (main.Navigation.ModalStack.Count > 0) return Top(main.Navigation.ModalStack.Last());
                if (main is MasterDetailPage md) return MenuShown ? md.Master : Top(md.Detail);
                return Top(main);
            }
        }

        static Page Top(Page page) => page is NavigationPage nav ? Top(nav.CurrentPage) : page;

        Page shown;

        /// <summary>Tells the page that leaves the screen and the one that comes on it, as a platform does.</summary>
        void Appear(Page page)
        {
            // Appearing and Disappearing go out only when the screen is read, not when navigation
            // happens, so a page pushed and popped between two reads never gets them, unlike on a
            // device.
            if (page == shown) return;
            if (shown != null) ((IPageController)shown).SendDisappearing();
            shown = page;
            AppHost.Enable(page);
            ((IPageController)page).SendAppearing();
        }

        /// <summary>Reads the screen; a list that another thread changes while it is read is read again.</summary>
        public string Show()
        {
            for (var i = 0; ; i++)
                try { return Read(); }
                catch (InvalidOperationException) when (i < 10) { }
        }

        string Read()
        {
            Targets.Clear();
            var text = new StringBuilder();
            var page = Current;
            Appear(page);
            Draw(page);
            text.AppendLine($"== {page.Title ?? page.GetType().Name} ==");
            foreach (var item in page.ToolbarItems) text.AppendLine($"[{Add(item)}] toolbar '{item.Text}'");
            if (page is ContentPage content) Walk(content.Content, text, 0);
            Popups(page, text);
            lock (RadPopup.Open) foreach (var popup in RadPopup.Open.Where(p => p.Parent == null)) Walk(popup.Content, text.AppendLine("-- popup --"), 1);
            return text.ToString();
        }

        void Popups(Element element, StringBuilder text)
        {
            if (RadPopup.GetPopup(element) is RadPopup popup && popup.IsOpen)
            {
                text.AppendLine("-- popup --");
                Walk(popup.Content, text, 1);
            }
            foreach (var child in ((IElementController)element).LogicalChildren) Popups(child, text);
        }

        static readonly FieldInfo Drawn = typeof(VisualElement).GetField("_isPlatformEnabled", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>Lays the page out as a platform draws it: its views count as drawn while each layout places
        /// its children, from the top down, and then no longer, so that views the app changes later from other
        /// threads start no layout of their own. What another thread changes meanwhile waits for the next show.</summary>
        static void Draw(Page page)
        {
            var views = new List<VisualElement>();
            void Collect(Element element)
            {
                if (element is VisualElement view && view != page) views.Add(view);
                foreach (var child in ((IElementController)element).LogicalChildren.ToList()) Collect(child);
            }
            try
            {
                Collect(page);
                foreach (var view in views) Drawn.SetValue(view, true);
                // A page with no size yet is laid out at a fixed 360 by 640, the scaled screen
                // size the host's device info reports, not at a measured window size.
                if (page.Bounds.Width < 0) page.Layout(new Rectangle(0, 0, 360, 640)); else page.ForceLayout();
                foreach (var layout in views.OfType<Layout>()) layout.ForceLayout();
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException) { }
            finally { foreach (var view in views) Drawn.SetValue(view, false); }
        }

        int Add(object target) { Targets.Add(target); return Targets.Count; }

        void Walk(Element element, StringBuilder text, int depth)
        {
            if (element == null || element is VisualElement v && !v.IsVisible) return;
            var pad = new string(' ', depth * 2);
            switch (element)
            {
                case Label label when !string.IsNullOrWhiteSpace(label.Text) || label.FormattedText != null:
                    var tap = TapOf(label);
                    text.AppendLine(pad + (tap != null ? $"[{Add(label)}] " : "") + (label.Text ?? label.FormattedText.ToString()).Replace("\n", " "));
                    return;
                case Entry entry:
                    text.AppendLine($"{pad}[{Add(entry)}] entry '{entry.Placeholder}': {(entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "****" : entry.Text)}");
                    return;
                case Editor editor:
                    text.AppendLine($"{pad}[{Add(editor)}] editor '{editor.Placeholder}': {editor.Text}");
                    return;
                case Button button:
                    text.AppendLine($"{pad}[{Add(button)}] button '{button.Text}'");
                    return;
                case Switch sw:
                    text.AppendLine($"{pad}[{Add(sw)}] switch: {(sw.IsToggled ? "on" : "off")}");
                    return;
                case CheckBox box:
                    text.AppendLine($"{pad}[{Add(box)}] checkbox: {(box.IsChecked ? "on" : "off")}");
                    return;
                case Picker picker:
                    var options = picker.ItemsSource?.Cast<object>().Select(o => picker.ItemDisplayBinding == null ? o?.ToString() : Display(picker, o)).ToList() ?? picker.Items.ToList();
                    text.AppendLine($"{pad}[{Add(picker)}] picker '{picker.Title}': {(picker.SelectedIndex >= 0 && picker.SelectedIndex < options.Count ? options[picker.SelectedIndex] : "-")} (options: {string.Join(" | ", options)})");
                    return;
                case DatePicker date:
                    text.AppendLine($"{pad}[{Add(date)}] date: {date.Date:MM/dd/yyyy}");
                    return;
                case WebView web:
                    text.AppendLine($"{pad}web: {(web.Source as UrlWebViewSource)?.Url}");
                    return;
                case ListView list:
                    foreach (var item in list.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
                        text.AppendLine($"{pad}[{Add((list, item))}] {Row(list.ItemTemplate, item)}");
                    return;
                case ItemsView items:
                    foreach (var item in items.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
                        text.AppendLine($"{pad}[{Add((items, item))}] {Row(items.ItemTemplate, item, parent: items)}");
                    return;
                case Xamarin.Forms.Maps.Map map:
                    foreach (var pin in map.Pins) text.AppendLine($"{pad}[{Add(pin)}] pin '{pin.Label}' {pin.Address} at {pin.Position}");
                    return;
                case RadListView rad:
                    foreach (var item in rad.Rows)
                    {
                        text.AppendLine($"{pad}[{Add((rad, item))}] {Row(null, item, rad)}");
                        // the row's own tappable views (its icons, and those of its swipe content)
                        foreach (var tappable in RowViews(rad, item).SelectMany(Tappables))
                            text.AppendLine($"{pad}  [{Add(tappable)}] ({string.Join(" ", Labels(tappable))})");
                    }
                    return;
            }
            if (element is View view && TapOf(view) != null)
            {
                text.AppendLine($"{pad}[{Add(view)}] ({string.Join(" ", Labels(view))})");
                return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren) Walk(child, text, element is Layout ? depth : depth + 1);
        }

        static string Display(Picker picker, object item)
        {
            var probe = new Label { BindingContext = item };
            // Binds only the path of the picker's display binding, so a converter or string format
            // that Picker itself would apply is left out here.
            probe.SetBinding(Label.TextProperty, ((Binding)picker.ItemDisplayBinding).Path);
            return probe.Text;
        }

        static IEnumerable<string> Labels(Element element) => element is Label l ? new[] { l.Text }
            : ((IElementController)element).LogicalChildren.SelectMany(Labels).Where(t => !string.IsNullOrWhiteSpace(t));

        static string Row(DataTemplate template, object item, RadListView rad = null, Element parent = null)
        {
            if (rad != null && RowViews(rad, item).FirstOrDefault() is View shown) return string.Join(" | ", Labels(shown));
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, null);
            var content = template?.CreateContent();
            var view = content is ViewCell cell ? cell.View : content as View;
            if (content is TextCell textCell) { textCell.BindingContext = item; return textCell.Text + " " + textCell.Detail; }
            if (view == null) return item?.ToString();
            view.BindingContext = item;
            view.Parent = parent;
            var labels = string.Join(" | ", Labels(view));
            return labels.Length > 0 ? labels : item?.ToString();
        }

        static IEnumerable<View> RowViews(RadListView rad, object item) =>
            (rad.Content as Layout<View>)?.Children.Where(c => c.BindingContext == item) ?? Enumerable.Empty<View>();

        static IEnumerable<View> Tappables(Element element) =>
            (element is View view && TapOf(view) != null ? new[] { view } : Enumerable.Empty<View>())
                .Concat(((IElementController)element).LogicalChildren.SelectMany(Tappables));

        static TapGestureRecognizer TapOf(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

        /// <summary>Types text into an entry or editor, or picks the option of that text in a picker.</summary>
        public void Fill(int number, string value)
        {
            // Nothing here checks IsEnabled or IsReadOnly, so a control that a user could not edit
            // on a device still takes the text.
            switch (Targets[number - 1])
            {
                case Entry entry: entry.Text = value; break;
                case Editor editor: editor.Text = value; break;
                case DatePicker date: date.Date = DateTime.ParseExact(value, "MM/dd/yyyy", null); break;
                case Picker picker:
                    var options = picker.ItemsSource?.Cast<object>().Select(o => picker.ItemDisplayBinding == null ? o?.ToString() : Display(picker, o)).ToList() ?? picker.Items.ToList();
                    picker.SelectedIndex = int.TryParse(value, out var i) ? i : options.FindIndex(o => string.Equals(o, value, StringComparison.OrdinalIgnoreCase));
                    break;
                default: throw new InvalidOperationException($"[{number}] takes no text");
            }
        }

        /// <summary>Taps a button, toolbar item, switch, checkbox, tappable view or list item.</summary>
        public void Tap(int number)
        {
            MenuShown = false;
            switch (Targets[number - 1])
            {
                case Button button: ((IButtonController)button).SendClicked(); break;
                case ToolbarItem item: ((IMenuItemController)item).Activate(); break;
                case Xamarin.Forms.Maps.Pin pin: pin.SendInfoWindowClick(); break;
                // Switches and checkboxes are flipped directly, even when disabled, which a user
                // on a device could not do.
                case Switch sw: sw.IsToggled = !sw.IsToggled; break;
                case CheckBox box: box.IsChecked = !box.IsChecked; break;
                case View view:
                    (TapOf(view) ?? throw new InvalidOperationException($"[{number}] takes no tap")).SendTapped(view);
                    break;
                case ValueTuple<ListView, object> row:
                    // No cell is passed, where the platform's list passes the tapped row's cell;
                    // the row is found by IndexOf, so for equal items the first one's index is
                    // sent.
                    row.Item1.NotifyRowTapped(row.Item1.ItemsSource.Cast<object>().ToList().IndexOf(row.Item2), null);
                    break;
                case ValueTuple<ItemsView, object> row when row.Item1 is SelectableItemsView selectable: selectable.SelectedItem = row.Item2; break;
                case ValueTuple<ItemsView, object> row:
                    // Builds a new view from the item's template and taps that, not the view on
                    // screen, so changes made to the shown view play no part.
                    var template = row.Item1.ItemTemplate is DataTemplateSelector choose ? choose.SelectTemplate(row.Item2, row.Item1) : row.Item1.ItemTemplate;
                    var itemView = (View)template.CreateContent();
                    itemView.BindingContext = row.Item2;
                    itemView.Parent = row.Item1;
                    TapOf(itemView).SendTapped(itemView);
                    break;
                case ValueTuple<RadListView, object> row: row.Item1.TapItem(row.Item2); break;
            }
        }
    }
}
