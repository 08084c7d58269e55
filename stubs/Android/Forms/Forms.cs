// Stand-in for Xamarin.Forms.Forms and Xamarin.Forms.ExportRendererAttribute (both of
// Xamarin.Forms.Platform.Android, not of the Forms core): Init puts the stand-in
// platform in place before any Forms object is used: Device.PlatformServices (RuntimePlatform
// "Android", the phone's main thread, timers, ticker), Device.Info, idiom and flow direction (the
// phone's English, left to right), the system styles provider, and the [ExportRenderer] registry.
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static bool initialized;

        public static void Init(Context activity, Bundle bundle)
        {
            if (initialized)
                return;
            Device.PlatformServices = new AndroidPlatformServices(activity);
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.Register<ISystemResourcesProvider, AndroidSystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            initialized = true;
        }
    }

    /// <summary>Stand-in for Xamarin.Forms.ExportRendererAttribute: names the renderer of an element type.</summary>
    [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(System.Type handler, System.Type target) : base(handler, target)
        {
        }
    }
}
