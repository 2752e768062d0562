// Namespaces that the scripts import with `using` and that hold nothing.
namespace Cyvatro.Common { }
namespace Json { }
namespace MusicManager { }
