// Stand-in of the Windows Runtime's foundation types, and a placeholder in each namespace that the
// library imports but uses no type of, so that the import resolves.
using System;
using System.Collections.Generic;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    public struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}

namespace Windows.Foundation.Collections
{
    /// <summary>
    /// The settings store's values: it holds only the numbers, bool, char, string, DateTimeOffset,
    /// TimeSpan and Guid, and throws for a value of any other type.
    /// </summary>
    public sealed class PropertySet
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public object this[string key]
        {
            // A missing key throws KeyNotFoundException here, unlike LocalSettings.Values on
            // Windows, which gives null.
            get { return _values[key]; }
            set { _values[key] = Storable(value); }
        }

        public bool ContainsKey(string key)
        {
            return _values.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            _values.Add(key, Storable(value));
        }

        public bool Remove(string key)
        {
            return _values.Remove(key);
        }

        /// <summary>
        /// Arrays of these types and composite values are refused here, though the Windows settings
        /// store holds them.
        /// </summary>
        private static object Storable(object value)
        {
            switch (value)
            {
                case byte _: case short _: case ushort _: case int _: case uint _: case long _: case ulong _:
                case float _: case double _: case bool _: case char _: case string _:
                case DateTimeOffset _: case TimeSpan _: case Guid _:
                    return value;
                default:
                    throw new ArgumentException("The settings store can't hold a value of type " + (value?.GetType().ToString() ?? "null"));
            }
        }
    }
}

namespace Windows.ApplicationModel { internal static class Placeholder { } }
namespace Windows.UI.Core { internal static class Placeholder { } }
namespace Windows.Graphics.Display { internal static class Placeholder { } }
namespace Windows.Graphics.Imaging { internal static class Placeholder { } }
namespace Windows.UI.Xaml.Controls.Primitives { internal static class Placeholder { } }
namespace Windows.UI.Xaml.Data { internal static class Placeholder { } }
namespace Windows.UI.Xaml.Media.Animation { internal static class Placeholder { } }
namespace System.Runtime.InteropServices.WindowsRuntime { internal static class Placeholder { } }
