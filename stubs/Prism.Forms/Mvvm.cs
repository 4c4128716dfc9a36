// Stand-in for Prism.Forms (Prism.Mvvm): BindableBase and the view model locator that wires a
// view to its view model from the container.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Prism.Navigation;
using Unity;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }
    }

    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireChanged);

        internal static readonly Dictionary<Type, Type> Registered = new Dictionary<Type, Type>();

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        static void OnAutowireChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool?)newValue != true)
                return;
            var viewModelType = ViewModelTypeFor(bindable.GetType());
            if (viewModelType == null)
                return;
            var container = Prism.Unity.PrismApplication.CurrentContainer;
            var navigation = container.Resolve<INavigationService>();
            ((IPageAware)navigation).Page = bindable as Page;
            bindable.BindingContext = container.Resolve(viewModelType, new DependencyOverride(typeof(INavigationService), navigation));
        }

        /// <summary>The registered view model, else ...ViewModels.{View}ViewModel in the view's assembly.</summary>
        internal static Type ViewModelTypeFor(Type viewType)
        {
            if (Registered.TryGetValue(viewType, out var registered))
                return registered;
            // Prism's default convention swaps .Views. for .ViewModels. in the full name, adds
            // only Model to a name ending in View, and gives null if no such type exists. This
            // stub always adds ViewModel and falls back to any type of that name in the assembly.
            var name = viewType.Name + "ViewModel";
            var candidates = viewType.Assembly.GetTypes().Where(t => t.Name == name).ToList();
            return candidates.FirstOrDefault(t => t.Namespace == viewType.Namespace.Replace(".Views", ".ViewModels"))
                ?? candidates.FirstOrDefault(t => t.Namespace != null && t.Namespace.EndsWith(".ViewModels"))
                ?? candidates.FirstOrDefault();
        }
    }
}
