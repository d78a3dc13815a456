// Stand-in for Prism.Forms (Prism.Mvvm): BindableBase and the ViewModelLocator that attaches view models to views.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged when a property gets a new value.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged, unless the value is equal to the one stored.
        /// </summary>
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
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// AutowireViewModel="True" on a view sets its BindingContext to its view model, taken from the
    /// container: the one registered with the view, or else by name, Views.XPage → ViewModels.XPageViewModel
    /// (Views.XView → ViewModels.XViewModel) in the view's assembly. A page's view model gets an
    /// INavigationService bound to that page.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        internal static IContainerProvider Container;
        internal static readonly Dictionary<Type, Type> ViewModelTypes = new Dictionary<Type, Type>();

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        private static void OnAutowireViewModelChanged(BindableObject view, object oldValue, object newValue)
        {
            if ((bool?)newValue != true || Container == null)
                return;

            var viewType = view.GetType();
            if (!ViewModelTypes.TryGetValue(viewType, out var viewModelType))
            {
                var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
                viewModelType = viewType.Assembly.GetType(name + (name.EndsWith("View") ? "Model" : "ViewModel"));
            }
            if (viewModelType == null)
                return;

            var navigationService = new PageNavigationService(Container) { Page = view as Page };
            view.BindingContext = Container.Resolve(viewModelType, (typeof(INavigationService), navigationService));
        }
    }
}
