// Phone stand-in (stubs/Host): what the phone's screen shows, as text, and the lookup of what a user can touch on it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace PELROBEX.Host
{
    public static class Screen
    {
        /// <summary>
        /// The top popup, else the side menu while it is presented, else the detail's current page.
        /// </summary>
        public static Page TopPage()
        {
            var popups = PopupNavigation.PopupStack;
            if (popups.Count > 0) return popups[popups.Count - 1];
            var page = Application.Current?.MainPage;
            while (true)
            {
                if (page is FlyoutPage flyout) page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                else if (page is NavigationPage navigation) page = navigation.CurrentPage;
                else return page;
            }
        }

        public static string Render(Page page)
        {
            var text = new StringBuilder();
            var kind = page is Rg.Plugins.Popup.Pages.PopupPage ? " (popup)"
                : (Application.Current.MainPage as FlyoutPage)?.Flyout == page ? " (menu)" : "";
            text.AppendLine($"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\"")}{kind}");
            Print(page, "  ", text);
            return text.ToString().TrimEnd();
        }

        private static void Print(Element element, string indent, StringBuilder text)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            if (IsList(element))
            {
                var items = Items(element);
                text.AppendLine($"{indent}{Name(element) ?? "list"}:");
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i] is VisualElement item && !item.IsVisible) continue;
                    text.AppendLine($"{indent}  [{i}] {string.Join(" | ", Labels(items[i]))}");
                    foreach (var inner in Lists(items[i])) Print(inner, indent + "    ", text);
                }
                return;
            }
            var line = Line(element);
            if (line != null)
            {
                if (line.Length > 0) text.AppendLine(indent + line);
                return;
            }
            foreach (var child in Children(element)) Print(child, indent, text);
        }

        /// <summary>
        /// The line of a control the screen shows, "" for an empty label, null for a container.
        /// </summary>
        private static string Line(Element element)
        {
            switch (element)
            {
                case Label label: return Text(label) ?? "";
                case InputView field: return $"{Name(field)} = {field.Text}";
                case Button button: return $"[{button.Text}]";
                case ImageButton button: return $"[{Name(button)}]";
                case Picker picker:
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "-";
                    return $"{Name(picker)}: {selected} of {picker.Items.Count}";
                case Switch toggle: return $"{Name(toggle)} {(toggle.IsToggled ? "on" : "off")}";
                case CheckBox box: return $"{Name(box)} {(box.IsChecked ? "on" : "off")}";
                default: return null;
            }
        }

        private static string Text(Label label)
        {
            var text = label.FormattedText?.ToString() ?? label.Text;
            return string.IsNullOrEmpty(text) ? null : text.Replace("\r\n", " ").Replace('\n', ' ');
        }

        /// <summary>
        /// x:Name, else AutomationId; a field without either goes by its placeholder.
        /// </summary>
        public static string Name(Element element)
        {
            var name = element.StyleId ?? element.AutomationId;
            if (name == null && element is Entry entry) name = entry.Placeholder;
            if (name == null && element is Editor editor) name = editor.Placeholder;
            if (name == null && element is Picker picker) name = picker.Title;
            return name;
        }

        private static IEnumerable<Element> Children(Element element)
        {
            if (element is ViewCell cell) return new[] { cell.View };
            return ((IElementController)element).LogicalChildren.ToList();
        }

        /// <summary>
        /// The items of a list (ListView cells, CollectionView item views made from the template, the children of a
        /// bindable layout), or null when the element is no list.
        /// </summary>
        public static List<Element> Items(Element element)
        {
            switch (element)
            {
                case ListView list:
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    return Enumerable.Range(0, cells.Count).Select(i => (Element)cells[i]).ToList();
                case ItemsView list:
                    return (list.ItemsSource ?? new object[0]).Cast<object>().Select(item => (Element)Realise(list, item)).ToList();
                case Layout<View> layout when BindableLayout.GetItemsSource(layout) != null:
                    return layout.Children.Cast<Element>().ToList();
                default:
                    return null;
            }
        }

        private static bool IsList(Element element) =>
            element is ListView || element is ItemsView || (element is Layout<View> layout && BindableLayout.GetItemsSource(layout) != null);

        private static View Realise(ItemsView list, object item)
        {
            var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
            var view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            view.Parent = list;
            return view;
        }

        /// <summary>
        /// The visible label texts of a list item, leaving out the lists inside it.
        /// </summary>
        public static IEnumerable<string> Labels(Element element, bool item = true)
        {
            if (element is VisualElement visual && !visual.IsVisible) return Enumerable.Empty<string>();
            if (element is TextCell cell) return new[] { cell.Text, cell.Detail }.Where(t => !string.IsNullOrEmpty(t));
            if (element is Label label) return Text(label) == null ? Enumerable.Empty<string>() : new[] { Text(label) };
            if (!item && IsList(element)) return Enumerable.Empty<string>();
            return Children(element).SelectMany(child => Labels(child, false));
        }

        /// <summary>
        /// The visible lists inside a list item.
        /// </summary>
        private static IEnumerable<Element> Lists(Element item)
        {
            foreach (var child in Children(item))
            {
                if (child is VisualElement visual && !visual.IsVisible) continue;
                if (IsList(child)) yield return child;
                else foreach (var list in Lists(child)) yield return list;
            }
        }

        /// <summary>
        /// Every visible element in screen order, list items included.
        /// </summary>
        private static IEnumerable<Element> All(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible) yield break;
            yield return element;
            foreach (var child in Items(element) ?? Children(element))
                foreach (var inner in All(child)) yield return inner;
        }

        /// <summary>
        /// The first visible element named NAME (x:Name or AutomationId), else the first Button, then the first Label, whose visible text is NAME.
        /// </summary>
        public static Element Find(Page page, string name)
        {
            var all = All(page).ToList();
            return all.FirstOrDefault(e => Name(e) == name)
                ?? all.FirstOrDefault(e => e is Button b && b.Text == name) ?? all.FirstOrDefault(e => e is Label l && Text(l) == name);
        }
    }
}
