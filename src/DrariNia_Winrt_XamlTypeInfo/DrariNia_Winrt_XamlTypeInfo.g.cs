#pragma warning disable 1591

namespace SyriNor.DrariNia_Winrt_XamlTypeInfo
{
    internal delegate object Activator();
    internal delegate void AddToCollection(object instance, object item);
    internal delegate void AddToDictionary(object instance, object key, object item);
    internal delegate object Getter(object instance);
    internal delegate void Setter(object instance, object value);
}

#pragma warning restore 1591
