// Stand-in for Unity Standard Assets' CrossPlatformInput (namespace UnityStandardAssets.CrossPlatformInput). The
// scripts import the namespace but take no type from it; a namespace exists only with a type in it.
namespace UnityStandardAssets.CrossPlatformInput { public static class CrossPlatformInputNamespace { } }
