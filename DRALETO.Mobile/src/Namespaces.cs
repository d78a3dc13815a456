// Namespaces that files import without using a type from them; each holds one marker so the
// imports resolve.

namespace DRALETO.DTO.ApplicationProfile.Models
{
    /// <summary>
    /// Internal and empty, each marker adds nothing callable; it only makes its namespace exist, so
    /// that a using directive naming it compiles.
    /// </summary>
    internal static class NamespaceMarker { }
}

namespace DRALETO.DTO.Helpers
{
    internal static class NamespaceMarker { }
}

namespace DRALETO.Mobile.CommonControls
{
    internal static class NamespaceMarker { }
}

namespace DRALETO.Mobile.Logic
{
    /// <summary>
    /// Removing a marker breaks every file whose using directive names that namespace, unless some
    /// other type is declared in it.
    /// </summary>
    internal static class NamespaceMarker { }
}

namespace DRALETO.Mobile.Services.Applications.Responses
{
    internal static class NamespaceMarker { }
}

namespace DRALETO.Mobile.Services.Helpers
{
    internal static class NamespaceMarker { }
}

namespace DRALETO.Mobile.Services.Pregnancies.Responses
{
    internal static class NamespaceMarker { }
}

namespace DRALETO.Mobile.ViewModels.Abstracts
{
    internal static class NamespaceMarker { }
}

namespace DRALETO.Mobile.ViewModels.Interface
{
    internal static class NamespaceMarker { }
}

namespace DRALETO.Mobile.ViewModels.Pregnancies
{
    internal static class NamespaceMarker { }
}

namespace DRALETO.Mobile.Views.Authorization
{
    internal static class NamespaceMarker { }
}

namespace DRALETO.Mobile.Views.Dialogs
{
    /// <summary>
    /// Every marker has the same name, NamespaceMarker, which is allowed because each sits in a
    /// different namespace.
    /// </summary>
    internal static class NamespaceMarker { }
}
