// Stand-in for the Easy Mobile plug-in (ads, sign-in and store services; namespace EasyMobile). The scripts import
// the namespace but take no type from it, so nothing signs in and no ad is shown; a namespace exists only with a
// type in it.
namespace EasyMobile { public static class EasyMobileNamespace { } }
