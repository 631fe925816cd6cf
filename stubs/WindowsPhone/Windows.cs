// Stand-in for the Windows Phone runtime: System.Windows, with the XAML loader behind Application.LoadComponent.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public class RoutedEventArgs : EventArgs { }
    public class ApplicationUnhandledExceptionEventArgs : EventArgs { }
    public class Style { }

    public class PropertyPath
    {
        /// <summary>
        /// The path is discarded, unlike Silverlight, where PropertyPath keeps it in its Path
        /// property.
        /// </summary>
        public PropertyPath(string path) { }
    }

    public record struct Thickness(double Left, double Top, double Right, double Bottom)
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
    }

    public static class MessageBox
    {
        /// <summary>
        /// This stub only writes the text to the console and returns nothing. Silverlight shows a
        /// modal dialog and returns a MessageBoxResult.
        /// </summary>
        public static void Show(string messageBoxText) => Console.WriteLine(messageBoxText);
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public Transform RenderTransform { get; set; }
        public event EventHandler<KeyEventArgs> KeyUp;
        public event EventHandler<GestureEventArgs> Tap;

        /// <summary>Host: a key is let go while this element has the focus.</summary>
        public void RaiseKeyUp(Key key) => KeyUp?.Invoke(this, new KeyEventArgs { Key = key });
        /// <summary>Host: a finger taps this element.</summary>
        public void RaiseTap() => Tap?.Invoke(this, new GestureEventArgs());
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> Names = new();
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public double MinWidth { get; set; }
        public Style Style { get; set; }
        public object Tag { get; set; }
        public Dictionary<object, object> Resources { get; } = new();
        public event EventHandler<RoutedEventArgs> Loaded;

        /// <summary>
        /// Only the component passed to LoadComponent collects names, so FindName on any other
        /// element gives null here. Silverlight searches the element's name scope instead.
        /// </summary>
        public object FindName(string name) => Names.GetValueOrDefault(name);
        /// <summary>Host: the element has entered the screen.</summary>
        public void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
    }

    public class Application
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application() { Current = this; }
        public static Application Current { get; private set; }
        public Interop.SilverlightHost Host { get; } = new();
        public UIElement RootVisual { get; set; }
        public List<object> ApplicationLifetimeObjects { get; } = new();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Host: an exception has escaped the app's code.</summary>
        public void RaiseUnhandledException() => UnhandledException?.Invoke(this, new ApplicationUnhandledExceptionEventArgs());

        /// <summary>Builds the XAML embedded as "/Assembly;component/Name.xaml" onto its x:Class instance.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var name = resourceLocator.OriginalString.Split(";component/")[1];
            using var stream = component.GetType().Assembly.GetManifestResourceStream(name);
            Build(component, XElement.Load(stream), component);
        }

        static void Build(object target, XElement element, object root)
        {
            var type = target.GetType();
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attribute.Name == X + "Name")
                    ((FrameworkElement)root).Names[attribute.Value] = target;
                else if (attribute.Name.Namespace != X && type.GetEvent(attribute.Name.LocalName) is { } handler)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, attribute.Value));
                else if (attribute.Name.Namespace != X)
                {
                    var property = type.GetProperty(attribute.Name.LocalName);
                    property.SetValue(target, Parse(attribute.Value, property.PropertyType));
                }
            }
            foreach (var child in element.Elements())
            {
                // <Owner.Property> holds items for that property; any other child is the content.
                var parts = child.Name.LocalName.Split('.');
                if (parts.Length == 2)
                    foreach (var item in child.Elements())
                        Add(target, parts[1], Create(item, root), item);
                else
                    Add(target, target is Controls.Panel ? "Children" : "Content", Create(child, root), child);
            }
        }

        static object Create(XElement element, object root)
        {
            var ns = element.Name.NamespaceName;
            var namespaces = ns.StartsWith("clr-namespace:") ? [ns[14..].Split(';')[0]] : new[] { "System.Windows.Controls", "System.Windows" };
            var type = namespaces.Select(n => typeof(Application).Assembly.GetType(n + "." + element.Name.LocalName)).First(t => t != null);
            var instance = Activator.CreateInstance(type);
            Build(instance, element, root);
            return instance;
        }

        static void Add(object parent, string propertyName, object child, XElement element)
        {
            var property = parent.GetType().GetProperty(propertyName);
            switch (property.GetValue(parent))
            {
                case IDictionary dictionary: dictionary.Add(element.Attribute(X + "Key").Value, child); break;
                case IList list: list.Add(child); break;
                default: property.SetValue(parent, child); break;
            }
        }

        /// <summary>
        /// Only a single uniform number parses as a Thickness here. XAML also accepts the two-value
        /// and four-value comma forms, which double.Parse rejects.
        /// </summary>
        static object Parse(string value, Type type) =>
            type.IsEnum ? Enum.Parse(type, value)
            : type == typeof(Thickness) ? new Thickness(double.Parse(value, CultureInfo.InvariantCulture))
            : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}
