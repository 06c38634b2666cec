// Stand-in of the Windows Runtime's XAML: the window and its Frame, pages and their navigation, a
// reader of the pages' XAML (Application.LoadComponent), the controls that the pages use, the
// user's hand (Window.Gesture, fed from standard input by Window.Activate) and the screen, printed
// to standard output whenever a page is shown or a web view loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Foundation;
using Windows.Phone.UI.Input;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class UIElement
    {
        internal string Name;
        internal UIElement Parent;

        public Visibility Visibility { get; set; }

        public event TappedEventHandler Tapped;

        internal bool Shown
        {
            get { return Visibility == Visibility.Visible && (Parent == null || Parent.Shown); }
        }

        internal void Tap()
        {
            // Only this element's handlers run: unlike the routed Tapped event on Windows, the tap
            // does not bubble up to the parents.
            Tapped?.Invoke(this, new TappedRoutedEventArgs());
        }

        /// <summary>
        /// The lines that the screen shows for this element.
        /// </summary>
        internal virtual IEnumerable<string> Describe()
        {
            return Enumerable.Empty<string>();
        }
    }

    public sealed class Window
    {
        /// <summary>
        /// The UI thread's stand-in: navigation, web view events and gestures run under it, one at
        /// a time.
        /// </summary>
        internal static readonly object Gate = new object();

        public static Window Current { get; } = new Window();

        public object Content { get; set; }

        /// <summary>
        /// A phone's screen.
        /// </summary>
        public Rect Bounds
        {
            // Fixed at 480 by 800, where Windows gives the window's current size.
            get { return new Rect(0, 0, 480, 800); }
        }

        /// <summary>
        /// Starts reading gestures, one a line, from standard input.
        /// </summary>
        public void Activate()
        {
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    Gesture(line);
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The user's hand: "back", "tap NAME", "select NAME N", "type NAME TEXT" or
        /// "click NAME LINKTEXT". Waits up to 10 s until the page shown can take it; false when it
        /// never could.
        /// </summary>
        public bool Gesture(string line)
        {
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            string arg = words.Length > 2 ? words[2] : "";
            DateTime deadline = DateTime.UtcNow.AddSeconds(10);
            while (true)
            {
                lock (Gate)
                {
                    if (Content is Frame frame && frame.Content is Page page)
                    {
                        object target = words.Length > 1 ? page.FindName(words[1]) : null;
                        if (Act(words[0], frame, page, target, arg))
                        {
                            return true;
                        }
                    }
                }
                if (DateTime.UtcNow > deadline)
                {
                    Console.WriteLine("(the screen can't take \"" + line.Trim() + "\")");
                    return false;
                }
                Thread.Sleep(50);
            }
        }

        private static bool Act(string gesture, Frame frame, Page page, object target, string arg)
        {
            switch (gesture)
            {
                case "back":
                    if (!frame.CanGoBack || WebView.Loading > 0)
                    {
                        return false;
                    }
                    // As a phone app's shell does, an unhandled Back goes back in the app's Frame.
                    if (!HardwareButtons.Press() && frame.CanGoBack)
                    {
                        frame.GoBack();
                    }
                    return true;
                case "tap":
                    (target as UIElement)?.Tap();
                    return target is UIElement;
                case "type":
                    if (target is TextBox box)
                    {
                        box.Text = arg;
                        page.Typed(box);
                    }
                    return target is TextBox;
                case "select":
                    var list = target as ListView;
                    int index;
                    if (list == null || !int.TryParse(arg, out index) || index >= list.Items.Count)
                    {
                        return false;
                    }
                    list.Select(index);
                    return true;
                case "click":
                    Uri link = (target as WebView)?.Link(arg);
                    if (link != null)
                    {
                        ((WebView)target).Navigate(link);
                    }
                    return link != null;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Prints the page shown and what it shows; with an element, only when that page holds it.
        /// </summary>
        internal void Show(UIElement from = null)
        {
            if (!(Content is Frame frame && frame.Content is Page page) || (from != null && !page.Elements.Contains(from)))
            {
                return;
            }
            Console.WriteLine("[" + page.GetType().Name + "]");
            foreach (UIElement element in page.Elements.Where(e => e.Shown))
            {
                foreach (string line in element.Describe())
                {
                    Console.WriteLine("  " + line);
                }
            }
        }
    }

    public class Application
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// Reads the page's XAML, embedded in the page's assembly, and makes its elements.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Page page = (Page)component;
            Assembly assembly = component.GetType().Assembly;
            string suffix = resourceLocator.AbsolutePath.Replace('/', '.');
            string resource = assembly.GetManifestResourceNames().First(n => n.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
            using (Stream stream = assembly.GetManifestResourceStream(resource))
            {
                foreach (XElement child in XDocument.Load(stream).Root.Elements())
                {
                    Load(page, child, null);
                }
            }
        }

        private static void Load(Page page, XElement xml, UIElement parent)
        {
            // Property elements (Grid.RowDefinitions, ListView.ItemTemplate) make nothing.
            Type type = typeof(Application).Assembly.GetType("Windows.UI.Xaml.Controls." + xml.Name.LocalName);
            // An element of a type this stub lacks is dropped with all it holds, where Windows
            // fails to parse the XAML.
            if (xml.Name.LocalName.Contains('.') || type == null)
            {
                return;
            }
            UIElement element = (UIElement)Activator.CreateInstance(type);
            element.Parent = parent;
            page.Elements.Add(element);
            // Only x:Name, events and string, enum or bool properties are read; any other
            // attribute, such as a number or a brush, is skipped without error.
            foreach (XAttribute attribute in xml.Attributes())
            {
                string name = attribute.Name.LocalName;
                EventInfo handler = type.GetEvent(name);
                PropertyInfo property = type.GetProperty(name);
                // Only {Binding Name} and {Binding Name, Mode=M} bind; {Binding Path=Name} or
                // other markup falls through, and a string property gets the attribute text as
                // written.
                Match binding = Regex.Match(attribute.Value, @"^\{Binding\s+(\w+)(\s*,\s*Mode=(\w+))?\s*\}$");
                if (name == "Name" && attribute.Name.NamespaceName == XamlNamespace)
                {
                    element.Name = attribute.Value;
                }
                else if (handler != null)
                {
                    MethodInfo method = page.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    handler.AddEventHandler(element, method.CreateDelegate(handler.EventHandlerType, page));
                }
                else if (property == null || !property.CanWrite)
                {
                    continue;
                }
                else if (binding.Success)
                {
                    page.Bindings.Add(new Binding(element, property, binding.Groups[1].Value, binding.Groups[3].Value == "TwoWay"));
                }
                else if (property.PropertyType == typeof(string))
                {
                    property.SetValue(element, attribute.Value);
                }
                else if (property.PropertyType.IsEnum)
                {
                    property.SetValue(element, Enum.Parse(property.PropertyType, attribute.Value));
                }
                else if (property.PropertyType == typeof(bool))
                {
                    property.SetValue(element, bool.Parse(attribute.Value));
                }
            }
            if (element is ListView list)
            {
                // A row shows the property that the item template binds as text.
                list.ItemTextPath = xml.Descendants().Where(d => d.Name.LocalName == "TextBlock")
                    .Select(d => Regex.Match((string)d.Attribute("Text") ?? "", @"\{Binding\s+(\w+)").Groups[1].Value).FirstOrDefault();
            }
            foreach (XElement child in xml.Elements())
            {
                Load(page, child, element);
            }
        }
    }

    /// <summary>
    /// {Binding Path[, Mode=TwoWay]} on one element's property, against the page's DataContext.
    /// </summary>
    internal sealed class Binding
    {
        private readonly PropertyInfo _target;
        private readonly string _path;

        internal Binding(UIElement element, PropertyInfo target, string path, bool twoWay)
        {
            Element = element;
            _target = target;
            _path = path;
            TwoWay = twoWay;
        }

        internal UIElement Element { get; }

        internal bool TwoWay { get; }

        /// <summary>
        /// A path that the source lacks shows nothing.
        /// </summary>
        internal void Apply(object source)
        {
            // Runs only when the page's DataContext is set; a source raising PropertyChanged
            // updates nothing here, unlike a Windows binding.
            object value = source?.GetType().GetProperty(_path)?.GetValue(source);
            _target.SetValue(Element, _target.PropertyType == typeof(string) ? value?.ToString() : value);
        }

        internal void Push(object source)
        {
            source?.GetType().GetProperty(_path)?.SetValue(source, _target.GetValue(Element));
        }
    }
}

namespace Windows.UI.Xaml.Navigation
{
    /// <summary>
    /// Empty, unlike Windows, whose arguments give the navigation mode, parameter and page type.
    /// </summary>
    public sealed class NavigationEventArgs
    {
    }
}

namespace Windows.UI.Xaml.Input
{
    public delegate void TappedEventHandler(object sender, TappedRoutedEventArgs e);

    public sealed class TappedRoutedEventArgs
    {
    }
}

namespace Windows.UI.Xaml.Media
{
    public class ImageSource
    {
    }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    public sealed class BitmapImage : ImageSource
    {
        internal long Length { get; private set; }

        public Task SetSourceAsync(IRandomAccessStream streamSource)
        {
            // The bytes are only counted, not decoded, so data that is no picture loads here,
            // unlike Windows.
            var copy = new MemoryStream();
            streamSource.AsStream().CopyTo(copy);
            Length = copy.Length;
            return Task.CompletedTask;
        }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public class Page : UIElement
    {
        internal readonly List<UIElement> Elements = new List<UIElement>();
        internal readonly List<Binding> Bindings = new List<Binding>();
        private object _dataContext;

        public Frame Frame { get; internal set; }

        public object DataContext
        {
            get { return _dataContext; }
            set
            {
                _dataContext = value;
                foreach (Binding binding in Bindings)
                {
                    binding.Apply(value);
                }
            }
        }

        public object FindName(string name)
        {
            return Elements.FirstOrDefault(e => e.Name == name);
        }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo()
        {
            OnNavigatedTo(new NavigationEventArgs());
        }

        internal void NavigatedFrom()
        {
            OnNavigatedFrom(new NavigationEventArgs());
        }

        /// <summary>
        /// The user typed into the element: its two-way bindings write back to the DataContext.
        /// </summary>
        internal void Typed(UIElement element)
        {
            foreach (Binding binding in Bindings.Where(b => b.Element == element && b.TwoWay))
            {
                binding.Push(_dataContext);
            }
        }
    }

    public class Frame
    {
        private readonly Stack<Page> _backStack = new Stack<Page>();

        public object Content { get; private set; }

        public bool CanGoBack
        {
            get { return _backStack.Count > 0; }
        }

        /// <summary>
        /// Makes a new page of that type and shows it; the page left keeps its place on the back
        /// stack.
        /// </summary>
        public bool Navigate(Type sourcePageType)
        {
            lock (Window.Gate)
            {
                Page page = (Page)Activator.CreateInstance(sourcePageType);
                if (Content is Page left)
                {
                    left.NavigatedFrom();
                    _backStack.Push(left);
                }
                Show(page);
                return true;
            }
        }

        public void GoBack()
        {
            lock (Window.Gate)
            {
                Page left = (Page)Content;
                // The same page object that was left is shown again, where Windows, with its
                // default NavigationCacheMode of Disabled, makes a new page.
                Page previous = _backStack.Pop();
                left.NavigatedFrom();
                Show(previous);
            }
        }

        private void Show(Page page)
        {
            Content = page;
            page.Frame = this;
            page.NavigatedTo();
            Window.Current.Show();
        }
    }

    public class Grid : UIElement
    {
    }

    public class StackPanel : UIElement
    {
    }

    public class Border : UIElement
    {
    }

    public class ProgressBar : UIElement
    {
        public bool IsIndeterminate { get; set; }
    }

    public class TextBlock : UIElement
    {
        public string Text { get; set; }

        internal override IEnumerable<string> Describe()
        {
            return string.IsNullOrEmpty(Text) ? Enumerable.Empty<string>() : new[] { Name + ": " + Text };
        }
    }

    public class TextBox : UIElement
    {
        /// <summary>
        /// Starts as null, where a Windows TextBox starts with an empty string.
        /// </summary>
        public string Text { get; set; }

        internal override IEnumerable<string> Describe()
        {
            return new[] { Name + ": [" + Text + "]" };
        }
    }

    public class Image : UIElement
    {
        public ImageSource Source { get; set; }

        internal override IEnumerable<string> Describe()
        {
            var bitmap = Source as BitmapImage;
            return bitmap == null ? Enumerable.Empty<string>() : new[] { Name + ": a picture of " + bitmap.Length + " bytes" };
        }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public sealed class SelectionChangedEventArgs
    {
        internal SelectionChangedEventArgs(IList<object> addedItems)
        {
            AddedItems = addedItems;
        }

        public IList<object> AddedItems { get; }
    }

    public class ListView : UIElement
    {
        internal string ItemTextPath;

        public object ItemsSource { get; set; }

        public event SelectionChangedEventHandler SelectionChanged;

        internal IList<object> Items
        {
            get { return (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>(); }
        }

        internal void Select(int index)
        {
            // Each call raises SelectionChanged with one added item, even for the index chosen
            // before, and records no selection; Windows raises it only when the selection changes.
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(new List<object> { Items[index] }));
        }

        internal override IEnumerable<string> Describe()
        {
            return Items.Select((item, i) => Name + "[" + i + "]: " + item.GetType().GetProperty(ItemTextPath ?? "")?.GetValue(item));
        }
    }
}
