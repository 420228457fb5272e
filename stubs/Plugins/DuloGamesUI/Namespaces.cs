// Stand-in for the DuloGames UI plug-in (namespace DuloGames.UI). The scripts import the namespace but take no
// type from it; a namespace exists only with a type in it.
namespace DuloGames.UI { public static class DuloGamesUINamespace { } }
