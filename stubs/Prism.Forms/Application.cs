// Stand-in for Prism.Forms and Prism.Unity.Forms (Prism, Prism.Ioc, Prism.Unity): the
// application base on the Unity container and the registrations the app makes.
using System;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        T Resolve<T>();

        object Resolve(Type type);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance<TInterface>(TInterface instance);

        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom;

        void RegisterForNavigation<TView>(string name = null) where TView : Page;

        void RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page;
    }

    public class UnityContainerExtension : IContainerProvider, IContainerRegistry
    {
        public IUnityContainer Instance { get; } = new UnityContainer();

        public T Resolve<T>() => Instance.Resolve<T>();

        public object Resolve(Type type) => Instance.Resolve(type);

        public IContainerRegistry RegisterInstance<TInterface>(TInterface instance)
        {
            Instance.RegisterInstance(instance);
            return this;
        }

        public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            Instance.RegisterType<TFrom, TTo>(new ContainerControlledLifetimeManager());
            return this;
        }

        public IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom
        {
            Instance.RegisterType<TFrom, TTo>();
            return this;
        }

        public void RegisterForNavigation<TView>(string name = null) where TView : Page
        {
            PageNavigationService.Pages[name ?? typeof(TView).Name] = typeof(TView);
            // Pages are made by their parameterless constructors: a NavigationPage takes its root
            // from the path, not a new Page from the container.
            Instance.RegisterType<TView>(new InjectionConstructor());
        }

        public void RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page
        {
            RegisterForNavigation<TView>(name);
            ViewModelLocator.Registered[typeof(TView)] = typeof(TViewModel);
        }
    }
}

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        internal static IUnityContainer CurrentContainer { get; private set; }

        public IContainerProvider Container => _container;

        protected INavigationService NavigationService { get; }

        readonly UnityContainerExtension _container = new UnityContainerExtension();

        /// <summary>
        /// Before the platform's and the app's RegisterTypes, this registers only the event
        /// aggregator, the dialog service, the container provider and the navigation service.
        /// Prism's application registers further services of its own.
        /// </summary>
        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            CurrentContainer = _container.Instance;
            _container.RegisterSingleton<IEventAggregator, EventAggregator>();
            _container.RegisterSingleton<IPageDialogService, PageDialogService>();
            _container.RegisterInstance<IContainerProvider>(_container);
            _container.Register<INavigationService, PageNavigationService>();
            initializer?.RegisterTypes(_container);
            RegisterTypes(_container);
            NavigationService = _container.Resolve<INavigationService>();
            OnInitialized();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}
