namespace SD.DataTypesCore.Data.Other
{
  // The components import this namespace and take nothing from it; this marker keeps the import resolving.
  internal static class NamespaceMarker
  {
  }
}
