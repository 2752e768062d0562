// Namespaces that the scripts import with `using` and that hold nothing.
namespace AvatarSystem { }
namespace Cyvatro.Common { }
namespace Json { }
namespace MusicManager { }
