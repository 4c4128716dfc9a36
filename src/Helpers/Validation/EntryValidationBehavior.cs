using Xamarin.Forms;

namespace TelbeLor.Helpers.Validation
{
    /// <summary>
    /// Checks an entry's text on every change and writes the result to IsValid, which the page
    /// binds to its view model. The behavior takes the entry's binding context.
    /// </summary>
    public abstract class EntryValidationBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(EntryValidationBehavior), false, BindingMode.OneWayToSource);

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        protected Entry Entry { get; private set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            Entry = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnEntryBindingContextChanged;
            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.BindingContextChanged -= OnEntryBindingContextChanged;
            bindable.TextChanged -= OnEntryTextChanged;
            Entry = null;
            base.OnDetachingFrom(bindable);
        }

        void OnEntryBindingContextChanged(object sender, System.EventArgs e) => BindingContext = ((Entry)sender).BindingContext;

        void OnEntryTextChanged(object sender, TextChangedEventArgs e) => Revalidate();

        /// <summary>Checks the entry's current text again.</summary>
        protected void Revalidate()
        {
            if (Entry != null)
                Validate(Entry.Text ?? "");
        }

        protected virtual void Validate(string text)
        {
            IsValid = Check(text);
        }

        protected abstract bool Check(string text);
    }
}
