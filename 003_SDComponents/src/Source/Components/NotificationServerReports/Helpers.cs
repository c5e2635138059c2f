namespace SD.DataTypesCore.Helpers
{
    // The report components import this namespace and take nothing from it.
    internal static class NamespaceMarker
    {
    }
}
