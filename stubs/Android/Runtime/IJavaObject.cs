// Stand-in for Android.Runtime.IJavaObject (Mono.Android): a managed object with a Java peer.
// The stand-in device has no Java VM, so a peer is only a handle value.
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }
}
