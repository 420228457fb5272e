// Stand-in for namespaces of the 2D Toolkit plug-in that scripts import (using tk2dRuntime.TileMap, tk2dUI,
// tk2dUIExamples, tk2dHelper, tk2dConsole) but take no type from: a namespace exists only with a type in it.
namespace tk2dRuntime.TileMap { public static class TileMapNamespace { } }
namespace tk2dUI { public static class UINamespace { } }
namespace tk2dUIExamples { public static class UIExamplesNamespace { } }
namespace tk2dHelper { public static class HelperNamespace { } }
namespace tk2dConsole { public static class ConsoleNamespace { } }
