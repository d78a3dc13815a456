// Stand-in for Prism.Forms (Prism.Services.Dialogs): dialogs shown over the current page, and their layout settings.
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Services.Dialogs")]

namespace Prism.Services.Dialogs
{
    public interface IDialogResult
    {
        Exception Exception { get; }

        IDialogParameters Parameters { get; }
    }

    /// <summary>
    /// The view model of a dialog. Raising RequestClose closes the dialog if CanCloseDialog allows it.
    /// </summary>
    public interface IDialogAware
    {
        event Action<IDialogParameters> RequestClose;

        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);
    }

    public interface IDialogService
    {
        /// <summary>
        /// Shows the dialog registered under the name; the callback gets the parameters it closed with,
        /// or the exception that kept it from opening.
        /// </summary>
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback = null);
    }

    public static class IDialogServiceExtensions
    {
        /// <summary>
        /// Completes when the dialog closes.
        /// </summary>
        public static Task<IDialogResult> ShowDialogAsync(this IDialogService dialogService, string name, IDialogParameters parameters = null)
        {
            var closed = new TaskCompletionSource<IDialogResult>();
            dialogService.ShowDialog(name, parameters, result => closed.TrySetResult(result));
            return closed.Task;
        }
    }

    /// <summary>
    /// Layout settings of a dialog view: CloseOnBackgroundTapped closes it on a tap beside it,
    /// RelativeWidthRequest sizes it as a share of the page width.
    /// </summary>
    public static class DialogLayout
    {
        public static readonly BindableProperty CloseOnBackgroundTappedProperty =
            BindableProperty.CreateAttached("CloseOnBackgroundTapped", typeof(bool?), typeof(DialogLayout), null);

        public static readonly BindableProperty RelativeWidthRequestProperty =
            BindableProperty.CreateAttached("RelativeWidthRequest", typeof(double?), typeof(DialogLayout), null);

        public static bool? GetCloseOnBackgroundTapped(BindableObject bindable) => (bool?)bindable.GetValue(CloseOnBackgroundTappedProperty);

        public static void SetCloseOnBackgroundTapped(BindableObject bindable, bool? value) => bindable.SetValue(CloseOnBackgroundTappedProperty, value);

        public static double? GetRelativeWidthRequest(BindableObject bindable) => (double?)bindable.GetValue(RelativeWidthRequestProperty);

        public static void SetRelativeWidthRequest(BindableObject bindable, double? value) => bindable.SetValue(RelativeWidthRequestProperty, value);
    }

    /// <summary>
    /// Shows a dialog view on a modal page of its own over a dimmed background. The page is removed
    /// when the view model raises RequestClose, or by the back key, when the dialog can close.
    /// </summary>
    internal class DialogService : IDialogService
    {
        private readonly IContainerProvider _container;

        public DialogService(IContainerProvider container)
        {
            _container = container;
        }

        public async void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback = null)
        {
            parameters = parameters ?? new DialogParameters();
            try
            {
                var view = (View)_container.Resolve(typeof(object), name);
                if (ViewModelLocator.GetAutowireViewModel(view) == null)
                    ViewModelLocator.SetAutowireViewModel(view, true);
                if (!(view.BindingContext is IDialogAware dialogAware))
                    throw new InvalidOperationException($"The view model of the dialog '{name}' does not implement IDialogAware.");

                var navigation = Application.Current.MainPage.Navigation;
                Page dialogPage = null;
                Action<IDialogParameters> close = null;
                close = async closeParameters =>
                {
                    if (!dialogAware.CanCloseDialog())
                        return;
                    dialogAware.RequestClose -= close;
                    if (navigation.ModalStack.LastOrDefault() == dialogPage)
                        await navigation.PopModalAsync(false);
                    dialogAware.OnDialogClosed();
                    callback?.Invoke(new DialogResult { Parameters = closeParameters ?? new DialogParameters() });
                };
                dialogPage = CreateDialogPage(view, () => close(new DialogParameters()));
                dialogAware.RequestClose += close;
                dialogAware.OnDialogOpened(parameters);
                await navigation.PushModalAsync(dialogPage, false);
            }
            catch (Exception e)
            {
                callback?.Invoke(new DialogResult { Exception = e, Parameters = parameters });
            }
        }

        private static ContentPage CreateDialogPage(View view, Action close)
        {
            var background = new BoxView { Color = Color.Black, Opacity = 0.75 };
            if (DialogLayout.GetCloseOnBackgroundTapped(view) == true)
                background.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(close) });

            // The page carries the dialog's view model, so acting on the page shown reaches the dialog.
            var page = new DialogPage(close) { BackgroundColor = Color.Transparent, BindingContext = view.BindingContext, Content = new Grid { Children = { background, view } } };
            var relativeWidth = DialogLayout.GetRelativeWidthRequest(view);
            if (relativeWidth != null)
                page.SizeChanged += (s, e) => view.WidthRequest = page.Width * relativeWidth.Value;
            return page;
        }

        internal class DialogPage : ContentPage
        {
            private readonly Action _close;

            public DialogPage(Action close)
            {
                _close = close;
            }

            protected override bool OnBackButtonPressed()
            {
                _close();
                return true;
            }
        }

        private class DialogResult : IDialogResult
        {
            public Exception Exception { get; set; }

            public IDialogParameters Parameters { get; set; }
        }
    }
}
