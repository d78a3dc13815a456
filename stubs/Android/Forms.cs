// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init installs a headless platform (the main-thread
// loop, timers, animations, named sizes, system resources); FormsAppCompatActivity starts the app,
// tells which page is shown and takes the back key; renderer base classes register but never draw.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;
using Activity = Android.App.Activity;
using AColor = Android.Graphics.Color;
using AButton = Android.Widget.Button;
using AContext = Android.Content.Context;
using ADrawable = Android.Graphics.Drawables.Drawable;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void SetFlags(params string[] flags) => Device.SetFlags(flags);

        public static void Init(AContext activity, Bundle bundle)
        {
            if (IsInitialized)
                return;
            Device.PlatformServices = new Platform.Android.HeadlessPlatformServices(activity as Activity);
            Device.Info = new Platform.Android.HeadlessDeviceInfo();
            // The idiom is always Phone here, whereas Forms.Init on Android chooses Phone or
            // Tablet from the real screen size.
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
            // Loaded first so the registrar finds its resources loader, which XAML-only resource
            // dictionaries need.
            Assembly.Load("Xamarin.Forms.Xaml");
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        private static Page _shown;
        private Application _application;
        private bool _started;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        /// <summary>
        /// Raised on the main thread each time the page the user sees changes.
        /// </summary>
        public static event Action<Page> PageShown;

        /// <summary>
        /// The page the user sees: the top modal page or the main page, followed through flyout
        /// details, navigation stacks and tabs.
        /// </summary>
        public static Page CurrentPage
        {
            get
            {
                var app = Application.Current;
                var page = app?.NavigationProxy.ModalStack.LastOrDefault() ?? app?.MainPage;
                while (true)
                {
                    if (page is FlyoutPage flyout)
                        page = flyout.Detail;
                    else if (page is NavigationPage navigation)
                        page = navigation.CurrentPage;
                    else if (page is TabbedPage tabs)
                        page = tabs.CurrentPage;
                    else
                        return page;
                }
            }
        }

        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            _application = application;
            Looper.Dispatched -= CheckPage;
            Looper.Dispatched += CheckPage;
        }

        /// <summary>
        /// The app starts when its first activity is first shown.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (_started)
                return;
            _started = true;
            _application?.SendStart();
        }

        /// <summary>
        /// The back key goes to the top modal page, or else to the main page; the activity finishes
        /// when the page does not take it.
        /// </summary>
        public override void OnBackPressed()
        {
            var page = _application?.NavigationProxy.ModalStack.LastOrDefault() ?? _application?.MainPage;
            if (page?.SendBackButtonPressed() == true)
                return;
            base.OnBackPressed();
        }

        private static void CheckPage()
        {
            var page = CurrentPage;
            if (page == _shown)
                return;
            _shown = page;
            if (page != null)
                PageShown?.Invoke(page);
        }
    }

    internal sealed class HeadlessPlatformServices : IPlatformServices
    {
        private static readonly HttpClient _http = new HttpClient();
        private readonly Activity _activity;

        public HeadlessPlatformServices(Activity activity)
        {
            _activity = activity;
        }

        public bool IsInvokeRequired => !Looper.IsMainThread;

        /// <summary>
        /// Always Light in this stub, whereas on Android it follows the device's dark-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Looper.Post(action);

        public Ticker CreateTicker() => new LooperTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await _http.GetAsync(uri, cancellationToken);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync() : null;
        }

        /// <summary>
        /// Where Xamarin.Forms caches downloaded images: the cache/ folder under the data folder.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => new CacheFolder();

        /// <summary>
        /// Only writes the address to the console, whereas Android opens it with a view intent in
        /// whatever app handles it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine($"[OpenUri] {uri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Schedule() => Looper.PostAt(DateTime.UtcNow + interval, () =>
            {
                if (callback())
                    Schedule();
            });
            Schedule();
        }

        public void QuitApplication() => _activity?.Finish();

        /// <summary>
        /// Native views have no size: nothing is drawn.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
    }

    /// <summary>
    /// Files under the cache/ folder of the data folder (DRALETO_DATA_DIR, or a DRALETO folder under
    /// the local application data).
    /// </summary>
    internal sealed class CacheFolder : IIsolatedStorageFile
    {
        private static string Full(string path) => Path.Combine(Environment.GetEnvironmentVariable("DRALETO_DATA_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DRALETO"), "cache", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>
    /// Drives animations from the main-thread loop at about 60 frames a second.
    /// </summary>
    internal sealed class LooperTicker : Ticker
    {
        private int _generation;
        private bool _enabled;

        protected override void EnableTimer()
        {
            _enabled = true;
            Next(++_generation);
        }

        protected override void DisableTimer() => _enabled = false;

        private void Next(int generation) => Looper.PostAt(DateTime.UtcNow.AddMilliseconds(16), () =>
        {
            if (!_enabled || generation != _generation)
                return;
            SendSignals();
            Next(generation);
        });
    }

    /// <summary>
    /// A phone of 360 by 780 points at one pixel a point, the density DeviceDisplay gives.
    /// </summary>
    internal sealed class HeadlessDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// The screen size and scaling are fixed here, whereas Android reports the real display's
        /// pixel size and density, so layout sizes here never change from device to device.
        /// </summary>
        public override Size PixelScreenSize => new Size(360, 780);

        public override Size ScaledScreenSize => new Size(360, 780);

        public override double ScalingFactor => 1;
    }

    internal sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// Returns an empty dictionary in this stub, whereas the Android provider fills in the
        /// built-in Device.Styles entries, so lookups of those style keys find nothing here.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : AViewGroup, IRegisterable where TView : View where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context)
        {
        }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Only stores the control in this stub, whereas the Xamarin.Forms renderer also adds it as
        /// a child view of the renderer.
        /// </summary>
        protected void SetNativeControl(TNativeView control) => Control = control;
    }

    public class ButtonRenderer : ViewRenderer<Button, AButton>
    {
        public ButtonRenderer(AContext context) : base(context)
        {
        }
    }

    public class ScrollViewRenderer : AViewGroup, IRegisterable
    {
        public ScrollViewRenderer(AContext context) : base(context)
        {
        }
    }

    public class CellRenderer : IRegisterable
    {
        /// <summary>
        /// Reuses the given view, or else makes a blank ViewGroup, whereas the Android cell
        /// renderers build a native view showing the cell's content.
        /// </summary>
        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, AContext context) =>
            convertView ?? new AViewGroup(context);
    }

    public class ViewCellRenderer : CellRenderer
    {
    }

    public static class ResourceManager
    {
        /// <summary>
        /// Every drawable is a blank placeholder.
        /// </summary>
        public static ADrawable GetDrawable(this AContext context, string imageName) => new ADrawable();
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) =>
            new AColor((byte)(self.R * 255), (byte)(self.G * 255), (byte)(self.B * 255), (byte)(self.A * 255));
    }

    public static class ContextExtensions
    {
        public static float ToPixels(this AContext self, double dp) => (float)Math.Round(dp * Device.Info.ScalingFactor);
    }
}
