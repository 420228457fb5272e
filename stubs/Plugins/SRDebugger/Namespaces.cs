// Stand-in for the SRDebugger plug-in (namespace SRDebugger). The scripts import the namespace but take no type
// from it; a namespace exists only with a type in it.
namespace SRDebugger { public static class SRDebuggerNamespace { } }
