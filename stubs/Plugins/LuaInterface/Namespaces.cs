// Stand-in for the Lua plug-in's namespace LuaInterface. The scripts import it but take no type from it (the NLua
// package loads here but serves the namespace NLua, not LuaInterface); a namespace exists only with a type in it.
namespace LuaInterface { public static class LuaInterfaceNamespace { } }
