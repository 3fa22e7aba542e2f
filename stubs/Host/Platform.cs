// Stand-in for the phone's platform head: the Xamarin.Forms platform services, the DependencyService
// services of the app (IBaseUrl, ISystemHelper), the PDF fonts and the orientation the pages ask for.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommandControl.Utility;
using CommandControl.Views;
using PdfSharp.Fonts;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Stubs.Host
{
    public static class Platform
    {
        /// <summary>The folder of the web view's files: its scripts, share.png and the HTML it is given.</summary>
        public static readonly string WebFolder = Path.Combine(AppContext.BaseDirectory, "web") + "/";

        static bool started;

        public static void Init()
        {
            if (started)
            {
                return;
            }
            started = true;
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IBaseUrl, BaseUrl>();
            DependencyService.Register<ISystemHelper, SystemHelper>();
            GlobalFontSettings.FontResolver = new FontResolver();
            MessagingCenter.Subscribe<Dashboard>(typeof(Platform), "PreventLandscape", page => Console.WriteLine("[orientation] portrait only"));
            MessagingCenter.Subscribe<WebviewData>(typeof(Platform), "AllowLandscape", page => Console.WriteLine("[orientation] portrait and landscape"));
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            /// <summary>
            /// Runs the action at once on the caller's thread, unlike Xamarin.Forms platforms,
            /// which queue it to the UI thread.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => action();
            public Ticker CreateTicker() => new NoAnimationTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            /// <summary>
            /// A formula of the enum's number replaces the platform's real font sizes.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 10 + 2 * (int)size;
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => Console.WriteLine("[open] " + uri);
            /// <summary>
            /// The callback runs on whatever thread resumes after the delay, not on the UI thread
            /// as on the real platforms.
            /// </summary>
            public async void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                do
                {
                    await Task.Delay(interval);
                }
                while (callback());
            }
            public void QuitApplication() => Environment.Exit(0);
            /// <summary>
            /// Every native view measures 100 by 20 whatever its content or constraints, unlike
            /// real renderers.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
        }

        /// <summary>A text screen draws no frames: animations end at once.</summary>
        class NoAnimationTicker : Ticker
        {
            public override bool SystemEnabled => false;
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class BaseUrl : IBaseUrl
        {
            public string Get() => new Uri(WebFolder).AbsoluteUri;
        }

        class SystemHelper : ISystemHelper
        {
            public string GetDefaultSystemFont() => "DejaVu Sans";
        }

        /// <summary>DejaVu Sans from fonts-dejavu-core, the one font this platform offers.</summary>
        class FontResolver : IFontResolver
        {
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) => new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans");
            public byte[] GetFont(string faceName) => File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/" + faceName + ".ttf");
        }
    }
}
