// Stand-in for Java.Interop.IJavaPeerable (Java.Interop): the managed side of a Java peer. The
// stand-in device has no Java VM, so it declares no members.
namespace Java.Interop
{
    public interface IJavaPeerable
    {
    }
}
