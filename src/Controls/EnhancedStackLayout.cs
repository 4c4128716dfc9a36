/*
 * Rebuilds all of its children each time anything changes: the source, the template, or any change
 * raised by an observable source. There is no per-item update, so every change recreates one view
 * for each item.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace TelbeLor.Controls
{
    /// <summary>
    /// A StackLayout that shows one child for each item of ItemsSource, made from ItemTemplate
    /// (a DataTemplate of ViewCell), and follows the changes of an observable source.
    /// </summary>
    public class EnhancedStackLayout<T> : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable<T>), typeof(EnhancedStackLayout<T>), null, propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(EnhancedStackLayout<T>), null, propertyChanged: (b, o, n) => ((EnhancedStackLayout<T>)b).Populate());

        public IEnumerable<T> ItemsSource
        {
            get => (IEnumerable<T>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var layout = (EnhancedStackLayout<T>)bindable;
            // Unhooks the replaced collection so its later changes no longer rebuild this layout,
            // and so it no longer holds a reference to the layout.
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= layout.OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += layout.OnCollectionChanged;
            layout.Populate();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Populate();

        void Populate()
        {
            // Clears before the null checks, so a null source or template leaves the layout empty.
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                var content = ItemTemplate.CreateContent();
                // The template may produce a ViewCell, whose View is used, or a View used as it
                // is. Any other content makes the cast throw.
                var view = content is ViewCell cell ? cell.View : (View)content;
                // Template bindings then resolve against the item itself.
                view.BindingContext = item;
                Children.Add(view);
            }
        }
    }
}
