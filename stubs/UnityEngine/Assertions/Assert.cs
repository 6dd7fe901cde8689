// Stand-in for UnityEngine.Assertions: the namespace is only imported by src, so Assert has no members.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
