// Stand-ins for namespaces that src/ names in a `using` line and uses nothing of: a namespace exists
// in C# only with a type in it, so each holds one empty marker.
namespace UnityEngine.Rendering { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
namespace DG.Tweening.Core.Easing { internal static class NamespaceMarker { } }
namespace SimpleJSON { internal static class NamespaceMarker { } }
namespace AssemblyCSharp { internal static class NamespaceMarker { } }
