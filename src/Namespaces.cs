// Namespaces that files import but take no type from; each must exist for those usings to compile.

namespace Types
{
}

namespace StateStructure.UI
{
}

namespace FrameworkOverlay.Json
{
}
