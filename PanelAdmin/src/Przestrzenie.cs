// Named by using directives; none of its types is used.
namespace PanelAdmin.Zasoby { }
