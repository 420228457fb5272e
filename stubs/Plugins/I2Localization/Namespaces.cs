// Stand-in for the I2 Localization plug-in (namespace I2.Loc). The scripts import the namespace but take no type
// from it; a namespace exists only with a type in it.
namespace I2.Loc { public static class LocNamespace { } }
