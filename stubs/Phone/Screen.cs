// Phone stand-in: the screen as text. Walks the visible page's visual tree and describes each
// visible element; the items of item views are made from their templates.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using ZXing.Net.Mobile.Forms;

namespace Phone
{
    public class Screen
    {
        /// <summary>
        /// Cells are built once per item and kept while their items view lives, unlike a real
        /// CollectionView or ListView, which realizes and recycles cells only for rows on screen;
        /// items that compare equal share one cell.
        /// </summary>
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _cellsOfCollections = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        readonly ConditionalWeakTable<ListView, Dictionary<object, View>> _cellsOfLists = new ConditionalWeakTable<ListView, Dictionary<object, View>>();

        /// <summary>The page the person sees: the open menu, else the top page of the stacks.</summary>
        public static Page VisiblePage(Page page)
        {
            while (true)
            {
                if (page == null)
                    return null;
                if (page.Navigation.ModalStack.Count > 0 && page.Navigation.ModalStack.Last() != page)
                {
                    page = page.Navigation.ModalStack.Last();
                    continue;
                }
                switch (page)
                {
                    case MasterDetailPage masterDetail:
                        page = masterDetail.IsPresented ? masterDetail.Master : masterDetail.Detail;
                        continue;
                    case NavigationPage navigation:
                        page = navigation.CurrentPage;
                        continue;
                    default:
                        return page;
                }
            }
        }

        /// <summary>Every page of the tree under the root, for the platform to enable.</summary>
        public static IEnumerable<Page> AllPages(Page page)
        {
            if (page == null)
                yield break;
            yield return page;
            var children = new List<Page>();
            if (page is MasterDetailPage masterDetail)
                children.AddRange(new[] { masterDetail.Master, masterDetail.Detail });
            if (page is NavigationPage navigation)
                children.AddRange(navigation.Navigation.NavigationStack);
            children.AddRange(page.Navigation.ModalStack.Where(p => p != page));
            foreach (var child in children.SelectMany(AllPages))
                yield return child;
        }

        /// <summary>The visible elements of the page in visual-tree order, with their nesting in item views.</summary>
        public List<(Element Element, int Depth)> Elements(Page page)
        {
            var list = new List<(Element, int)>();
            if (page is ContentPage content)
                Walk(content.Content, 0, list);
            return list;
        }

        void Walk(Element element, int depth, List<(Element, int)> list)
        {
            // Elements hidden by IsVisible are dropped, but nothing is clipped: content scrolled
            // out of view or covered by another view is still listed, unlike what a person would
            // see.
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                return;
            list.Add((element, depth));
            switch (element)
            {
                case ItemsView items:
                    foreach (var cell in CollectionCells(items))
                        Walk(cell, depth + 1, list);
                    return;
                case ListView listView:
                    foreach (var cell in ListCells(listView))
                        Walk(cell, depth + 1, list);
                    return;
                case Map _:
                case ZXingBarcodeImageView _:
                    return;
                case Layout<View> layout:
                    var inner = BindableLayout.GetItemsSource(layout) != null ? depth + 1 : depth;
                    foreach (var child in layout.Children.ToList())
                        Walk(child, inner, list);
                    return;
                case ContentView contentView: // also Frame and RefreshView
                    Walk(contentView.Content, depth, list);
                    return;
                case ScrollView scroll:
                    Walk(scroll.Content, depth, list);
                    return;
            }
        }

        IEnumerable<View> CollectionCells(ItemsView items)
        {
            var cells = _cellsOfCollections.GetOrCreateValue(items);
            foreach (var item in (items.ItemsSource ?? new object[0]).Cast<object>().ToList())
            {
                if (!cells.TryGetValue(item, out var view))
                {
                    var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                    view = template == null ? new Label { Text = item.ToString() } : (View)template.CreateContent();
                    view.BindingContext = item;
                    cells[item] = view;
                }
                yield return view;
            }
        }

        IEnumerable<View> ListCells(ListView listView)
        {
            var cells = _cellsOfLists.GetOrCreateValue(listView);
            foreach (var item in (listView.ItemsSource ?? new object[0]).Cast<object>().ToList())
            {
                if (!cells.TryGetValue(item, out var view))
                {
                    var template = listView.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, listView) : listView.ItemTemplate;
                    var content = template?.CreateContent();
                    // A TextCell, and so an ImageCell, becomes a Label of its Text alone, and any
                    // other non-ViewCell cell shows the item's ToString, where a real ListView
                    // renders each cell type.
                    view = content is ViewCell viewCell ? viewCell.View : content is TextCell textCell ? new Label { Text = textCell.Text } : new Label { Text = item.ToString() };
                    view.BindingContext = item;
                    cells[item] = view;
                }
                yield return view;
            }
        }

        /// <summary>The text an element shows, as the person reads it; null for none.</summary>
        public static string TextOf(Element element)
        {
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    return string.IsNullOrWhiteSpace(text) ? null : text;
                case Button button:
                    return button.Text;
                default:
                    return null;
            }
        }

        public static string Describe(Element element)
        {
            switch (element)
            {
                case Label _:
                    return TextOf(element);
                case Button button:
                    return "(" + button.Text + ")" + (button.IsEnabled ? "" : " disabled");
                case Entry entry:
                    return "[" + entry.Placeholder + ": " + (entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "***" : entry.Text) + "]";
                case Editor editor:
                    return "[" + editor.Placeholder + ": " + editor.Text + "]";
                case Switch toggle:
                    return toggle.IsToggled ? "<on>" : "<off>";
                case Picker picker:
                    return "{" + picker.Title + ": " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "") + "}";
                case WebView web:
                    var source = web.Source is HtmlWebViewSource html ? Regex.Replace(html.Html ?? "", "<[^>]+>", " ") : (web.Source as UrlWebViewSource)?.Url;
                    source = Regex.Replace(source ?? "", @"\s+", " ").Trim();
                    return source.Length == 0 ? null : "web: " + source;
                case ZXingBarcodeImageView barcode:
                    return barcode.Matrix == null ? null : $"barcode {barcode.BarcodeFormat} {barcode.Matrix.Width}x{barcode.Matrix.Height}: {barcode.BarcodeValue}";
                case Map map:
                    var pins = string.Join("; ", map.Pins.Select(p => $"{p.Type} \"{p.Label}\" ({p.Position.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture)}, {p.Position.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture)})"));
                    var region = map.VisibleRegion == null ? "none" : $"({map.VisibleRegion.Center.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture)}, {map.VisibleRegion.Center.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture)}) {map.VisibleRegion.Radius.Meters} m";
                    return $"map {map.MapType}, pins: {pins}, region: {region}";
                default:
                    return null;
            }
        }

        public string Render(Page root)
        {
            var page = VisiblePage(root);
            if (page == null)
                return "== (no page)";
            var text = new StringBuilder();
            text.Append("== ").Append(page.Title).Append(" [").Append(page.GetType().Name).Append("]\n");
            foreach (var (element, depth) in Elements(page))
            {
                var line = Describe(element);
                if (line != null)
                    text.Append(new string(' ', 2 * depth)).Append(line.Replace("\n", " ")).Append('\n');
            }
            return text.ToString();
        }
    }
}
