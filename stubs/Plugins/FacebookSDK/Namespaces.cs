// Stand-in for the Facebook SDK plug-in (namespaces Facebook.Unity and Facebook.MiniJSON). The scripts import the
// namespaces but take no type from them, so nobody is signed in; a namespace exists only with a type in it.
namespace Facebook.Unity { public static class FacebookUnityNamespace { } }
namespace Facebook.MiniJSON { public static class FacebookMiniJSONNamespace { } }
