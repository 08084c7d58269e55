// Stand-in for Android.OS.IParcelable (Mono.Android): a type Android can write into a Parcel.
// Nothing on the stand-in device writes parcels, so it declares no members.
namespace Android.OS
{
    public interface IParcelable : Android.Runtime.IJavaObject
    {
    }
}
