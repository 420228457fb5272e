// Stand-in for the Spine runtime plug-in (namespaces Spine and Spine.Unity). The scripts import these namespaces
// but take no type from them; a namespace exists only with a type in it.
namespace Spine { public static class SpineNamespace { } }
namespace Spine.Unity { public static class SpineUnityNamespace { } }
