// Stand-in for the DevExpress WPF library v21.2 (not the real one).
// Namespaces that the suite's files import with `using` but take no type from: each gets one
// internal marker so that the namespace exists.
namespace DevExpress.Data.Native { internal static class NamespaceMarker { } }
namespace DevExpress.Utils.KeyboardHandler { internal static class NamespaceMarker { } }
namespace DevExpress.Utils.Serializing { internal static class NamespaceMarker { } }
namespace DevExpress.Xpf.About { internal static class NamespaceMarker { } }
namespace DevExpress.Xpf.Core.Commands { internal static class NamespaceMarker { } }
namespace DevExpress.Xpf.DXBinding { internal static class NamespaceMarker { } }
namespace DevExpress.Xpf.Data { internal static class NamespaceMarker { } }
namespace DevExpress.Xpf.Docking.VisualElements { internal static class NamespaceMarker { } }
namespace DevExpress.Xpf.Editors.Helpers { internal static class NamespaceMarker { } }
namespace DevExpress.Xpf.Editors.Internal { internal static class NamespaceMarker { } }
namespace DevExpress.Xpf.Grid.LookUp { internal static class NamespaceMarker { } }
namespace DevExpress.Xpf.Grid.Native { internal static class NamespaceMarker { } }
namespace DevExpress.Xpf.Grid.TreeList { internal static class NamespaceMarker { } }
namespace DevExpress.Xpf.PrintingCore.Native { internal static class NamespaceMarker { } }
namespace DevExpress.Xpf.Utils { internal static class NamespaceMarker { } }
namespace DevExpress.XtraEditors { internal static class NamespaceMarker { } }
