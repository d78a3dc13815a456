// Stand-in for Prism.Forms (Prism.Navigation): navigation by page names and URIs, and the calls pages' view models get.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    /// <summary>
    /// Called on a new page and its view model before it is shown.
    /// </summary>
    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    /// <summary>
    /// Awaited on a new page and its view model after Initialize, before it is shown.
    /// </summary>
    public interface IInitializeAsync
    {
        Task InitializeAsync(INavigationParameters parameters);
    }

    /// <summary>
    /// OnNavigatedFrom is called on the page left, OnNavigatedTo on the page shown, also when it is
    /// shown again because the pages above it were closed.
    /// </summary>
    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
    }

    public interface INavigationService
    {
        Task<INavigationResult> GoBackAsync();

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);

        Task<INavigationResult> NavigateAsync(string name);

        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);
    }

    public static class INavigationServiceExtensions
    {
        /// <summary>
        /// useModalNavigation: true pushes modally, false pushes on the NavigationPage, null chooses
        /// by where the page is.
        /// </summary>
        public static Task<INavigationResult> NavigateAsync(this INavigationService navigationService, string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
            => navigationService is PageNavigationService service ? service.NavigateAsync(name, parameters, useModalNavigation, animated) : navigationService.NavigateAsync(name, parameters);

        public static Task<INavigationResult> GoBackAsync(this INavigationService navigationService, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
            => navigationService is PageNavigationService service ? service.GoBackAsync(parameters, useModalNavigation, animated) : navigationService.GoBackAsync(parameters);
    }

    /// <summary>
    /// Navigates from its page, or, when it has none, from the page now shown. A URI with a scheme
    /// ("DraletoApp:///A/B") replaces the main page; a relative one ("A/B?x=1") goes on from the page.
    /// Each segment is a registered name: the page after a MasterDetailPage (a FlyoutPage) becomes its
    /// Detail, the page after a NavigationPage its root, other pages are pushed on the NavigationPage or
    /// modally.
    /// Failures come back in the result, they are not thrown.
    /// </summary>
    internal class PageNavigationService : INavigationService
    {
        private readonly IContainerProvider _container;

        /// <summary>
        /// Set while the service closes pages itself, so that only pages the back key closes go to
        /// SystemGoBack.
        /// </summary>
        private static bool _popping;

        public PageNavigationService(IContainerProvider container)
        {
            _container = container;
        }

        /// <summary>
        /// The page whose view model holds this service, or null for the application's service.
        /// </summary>
        public Page Page { get; set; }

        private static INavigation Root => Application.Current.MainPage.Navigation;

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null, null, true);

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters) => NavigateAsync(name, parameters, null, true);

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null, null, true);

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters) => GoBackAsync(parameters, null, true);

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            try
            {
                var uri = new Uri(name, UriKind.RelativeOrAbsolute);
                var segments = (uri.IsAbsoluteUri ? uri.PathAndQuery : uri.OriginalString).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (segments.Length == 0)
                    throw new ArgumentException($"'{name}' names no page.", nameof(name));

                var left = CurrentPage();
                var shown = new List<(Page Page, INavigationParameters Parameters)>();
                await Go(uri.IsAbsoluteUri ? null : Page ?? left, segments, 0, parameters, useModalNavigation, animated, shown);

                if (left != null)
                    Invoke<INavigatedAware>(left, p => p.OnNavigatedFrom(shown[0].Parameters));
                for (var i = shown.Count - 1; i >= 0; i--)
                    Invoke<INavigatedAware>(shown[i].Page, p => p.OnNavigatedTo(shown[i].Parameters));
                return new NavigationResult { Success = true };
            }
            catch (Exception e)
            {
                return new NavigationResult { Exception = e };
            }
        }

        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            try
            {
                var page = Page ?? CurrentPage();
                var navigationPage = page?.Parent as NavigationPage;
                var canPop = navigationPage != null && navigationPage.Navigation.NavigationStack.Count > 1;
                if (useModalNavigation ?? !canPop)
                {
                    if (Root.ModalStack.Count == 0)
                        throw new InvalidOperationException("There is no page to go back to.");
                    await Popping(() => Root.PopModalAsync(animated));
                }
                else
                {
                    if (!canPop)
                        throw new InvalidOperationException("There is no page to go back to.");
                    await Popping(() => navigationPage.PopAsync(animated));
                }

                var segmentParameters = NavigationParameters.For(parameters, null, NavigationMode.Back);
                Invoke<INavigatedAware>(page, p => p.OnNavigatedFrom(segmentParameters));
                Invoke<INavigatedAware>(CurrentPage(), p => p.OnNavigatedTo(segmentParameters));
                return new NavigationResult { Success = true };
            }
            catch (Exception e)
            {
                return new NavigationResult { Exception = e };
            }
        }

        /// <summary>
        /// A page closed by the back key, not by the service: the page left and the page now shown get
        /// the calls of going back.
        /// </summary>
        internal static void SystemGoBack(Page left)
        {
            if (_popping)
                return;
            var parameters = NavigationParameters.For(null, null, NavigationMode.Back);
            Invoke<INavigatedAware>(Shown(left), p => p.OnNavigatedFrom(parameters));
            Invoke<INavigatedAware>(CurrentPage(), p => p.OnNavigatedTo(parameters));
        }

        private static async Task Popping(Func<Task> pop)
        {
            _popping = true;
            try
            {
                await pop();
            }
            finally
            {
                _popping = false;
            }
        }

        /// <summary>
        /// Creates the page of segments[index] and puts it after the page 'from' (null: as the main
        /// page). A MasterDetailPage or NavigationPage is filled with the following segments before it
        /// is shown; other pages are shown first.
        /// </summary>
        private async Task Go(Page from, string[] segments, int index, INavigationParameters parameters, bool? useModalNavigation, bool animated, List<(Page, INavigationParameters)> shown)
        {
            if (index == segments.Length)
                return;

            var query = segments[index].IndexOf('?');
            var name = Uri.UnescapeDataString(query < 0 ? segments[index] : segments[index].Substring(0, query));
            var segmentParameters = NavigationParameters.For(parameters, query < 0 ? null : segments[index].Substring(query), NavigationMode.New);
            var page = CreatePage(name);
            if (page is NavigationPage pages)
                pages.Popped += (s, e) => SystemGoBack(e.Page);
            Invoke<IInitialize>(page, p => p.Initialize(segmentParameters));
            if (page is IInitializeAsync pageInitialize)
                await pageInitialize.InitializeAsync(segmentParameters);
            if (page.BindingContext is IInitializeAsync viewModelInitialize && !ReferenceEquals(page, viewModelInitialize))
                await viewModelInitialize.InitializeAsync(segmentParameters);
            shown.Add((page, segmentParameters));

            var isContainer = page is FlyoutPage || page is NavigationPage;
            if (isContainer)
                await Go(page, segments, index + 1, parameters, null, animated, shown);
            await Show(from, page, useModalNavigation, animated);
            if (!isContainer)
                await Go(page, segments, index + 1, parameters, null, animated, shown);
        }

        private static async Task Show(Page from, Page page, bool? useModalNavigation, bool animated)
        {
            var navigationPage = from as NavigationPage ?? from?.Parent as NavigationPage;
            if (from == null)
            {
                // The new main page replaces every page shown, the modal ones too.
                while (Application.Current.MainPage != null && Root.ModalStack.Count > 0)
                    await Popping(() => Root.PopModalAsync(false));
                Application.Current.MainPage = page;
            }
            else if (from is FlyoutPage flyout && useModalNavigation != true)
            {
                flyout.Detail = page;
                flyout.IsPresented = false;
            }
            else if (navigationPage != null && useModalNavigation != true && !(page is NavigationPage))
            {
                await navigationPage.PushAsync(page, animated);
            }
            else
            {
                // A NavigationPage is not pushed inside another one: it opens modally.
                await Root.PushModalAsync(page, animated);
            }
        }

        private Page CreatePage(string name)
        {
            if (_container.Resolve(typeof(object), name) is Page page)
                return page;
            throw new InvalidOperationException($"'{name}' is registered as a dialog, not for navigation.");
        }

        /// <summary>
        /// The page on top: the last modal page, or else the main page, looking into the Detail of a
        /// MasterDetailPage and the current page of a NavigationPage.
        /// </summary>
        internal static Page CurrentPage()
        {
            var page = Application.Current?.MainPage;
            return page == null ? null : Shown(Root.ModalStack.LastOrDefault() ?? page);
        }

        /// <summary>
        /// The page shown by the page: itself, or the one in its Detail or on top of its stack.
        /// </summary>
        private static Page Shown(Page page)
        {
            while (true)
            {
                if (page is FlyoutPage flyout && flyout.Detail != null)
                    page = flyout.Detail;
                else if (page is NavigationPage navigationPage && navigationPage.CurrentPage != null)
                    page = navigationPage.CurrentPage;
                else
                    return page;
            }
        }

        /// <summary>
        /// Calls the page, and its view model, if they implement T.
        /// </summary>
        internal static void Invoke<T>(Page page, Action<T> action) where T : class
        {
            if (page is T target)
                action(target);
            if (page?.BindingContext is T viewModel && !ReferenceEquals(page, viewModel))
                action(viewModel);
        }

        private class NavigationResult : INavigationResult
        {
            public bool Success { get; set; }

            public Exception Exception { get; set; }
        }
    }
}
