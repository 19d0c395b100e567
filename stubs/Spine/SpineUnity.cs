// Stand-in for the Spine runtime for Unity: only the Spine.Unity namespace, which PlayerResult.cs imports without using.
namespace Spine.Unity
{
    internal static class Namespace { }
}
