// Namespaces of the project that the lobby files import and take no type from.
namespace ValbeTia.Log { }
namespace ValbeTia.DB { }
namespace ValbeTia.ConstantValue { }
namespace DrataVik.StarterPack.Service { }
namespace DrataVik.StarterPack.Analytics { }
namespace DrataVik.StarterPack.Shell { }
namespace DrataVik.StarterPack.Net.Model { }
