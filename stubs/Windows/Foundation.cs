// Stand-in of the Windows Runtime's foundation types, and a placeholder in each namespace that the
// library imports but uses no type of, so that the import resolves.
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
    public sealed class PropertySet : Dictionary<string, object>
    {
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
