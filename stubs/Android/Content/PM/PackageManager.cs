// Stand-in for Android.Content.PM.PackageManager, PackageInfo, PackageInfoFlags and LaunchMode
// (Mono.Android): the packages installed on the stand-in phone, the app and the system ones.
using System;
using System.Linq;
using Android.StandIn;

namespace Android.Content.PM
{
    public class PackageManager
    {
        /// <summary>
        /// Flags are ignored and only the package name is filled in, whereas Android also fills the
        /// version and other fields.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName == Phone.PackageName)
                return new PackageInfo(packageName);
            if (Phone.SystemPackages.Contains(packageName))
                return new PackageInfo(packageName);
            throw new NameNotFoundException(packageName);
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    public class PackageInfo
    {
        internal PackageInfo(string packageName)
        {
            PackageName = packageName;
        }

        public string PackageName { get; }
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public enum LaunchMode
    {
        SingleTask = 2
    }
}
