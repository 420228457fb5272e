// Stand-in for the Master Audio plug-in (namespace DarkTonic.MasterAudio). The scripts import the namespace but
// take no type from it; a namespace exists only with a type in it.
namespace DarkTonic.MasterAudio { public static class MasterAudioNamespace { } }
