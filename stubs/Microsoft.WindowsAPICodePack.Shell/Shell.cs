// Stand-in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Shell): the namespaces
// Microsoft.WindowsAPICodePack.Shell and .Shell.PropertySystem. The suite imports them but uses
// none of their types; a namespace exists only where a type is declared, so each holds one
// internal marker type.
namespace Microsoft.WindowsAPICodePack.Shell
{
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    internal static class NamespaceMarker
    {
    }
}
