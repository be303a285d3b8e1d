// Stand-in for Silverlight for Windows Phone's System.Windows: the application and its host, the
// elements, message boxes and the loading of a view (XAML) into its component.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public UIElement RootVisual { get; set; }
        public List<object> ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public Application()
        {
            Current = this;
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, XamlLoader.Read(component.GetType().Assembly, resourceLocator));
        }

        // Raises UnhandledException and says whether a handler handled it.
        internal bool OnUnhandledException(Exception exception)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; internal set; }
        public bool Handled { get; set; }
    }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement { }

    public class FrameworkElement : UIElement
    {
        // The named elements of the view, in the order that it names them.
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();
        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            object element;
            return Names.TryGetValue(name, out element) ? element : null;
        }

        internal void OnLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1
    }

    public enum MessageBoxResult
    {
        OK = 1,
        Cancel = 2
    }

    // With OK and Cancel the device's next input line answers.
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("[" + caption + "] " + messageBoxText);
            if (button == MessageBoxButton.OK)
                return MessageBoxResult.OK;
            return Console.ReadLine() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }

    // Builds a view: an element whose type the stand-in has is created, other elements walked through.
    internal static class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        // The view that "/File" or "/Assembly;component/File" names, or null where there is none.
        internal static XElement Read(Assembly assembly, Uri uri)
        {
            string path = uri.OriginalString;
            // Only the text after the last '/' is looked up, in the given assembly, so the
            // assembly and any folder named in /Assembly;component/Folder/File are not used,
            // whereas Silverlight resolves both.
            using (Stream stream = assembly.GetManifestResourceStream(path.Substring(path.LastIndexOf('/') + 1)))
            {
                return stream == null ? null : XElement.Load(stream);
            }
        }

        internal static void Load(object component, XElement root)
        {
            Join(component, component, root);
            Walk(component, component, root);
        }

        private static void Join(object component, object target, XElement element)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.Name == X + "Name")
                {
                    ((FrameworkElement)component).Names[attribute.Value] = target;
                }
                else if (attribute.Name.Namespace == XNamespace.None)
                {
                    EventInfo e = target.GetType().GetEvent(attribute.Name.LocalName);
                    PropertyInfo property = target.GetType().GetProperty(attribute.Name.LocalName);
                    if (e != null)
                        e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, component, attribute.Value));
                    else if (property != null && property.CanWrite && property.PropertyType.IsAssignableFrom(typeof(string)))
                        property.SetValue(target, attribute.Value);
                }
            }
        }

        // Walks the children of an element; target is its object, or null where it was not created.
        private static void Walk(object component, object target, XElement element)
        {
            foreach (XElement child in element.Elements())
            {
                string[] parts = child.Name.LocalName.Split('.');
                PropertyInfo property = parts.Length == 2 && target != null ? target.GetType().GetProperty(parts[1]) : null;
                if (parts.Length == 2 && parts[1] == "ItemTemplate" && target is ItemsControl list)
                {
                    // What the device shows of each item: the template's {Binding X} paths.
                    foreach (XAttribute attribute in child.Descendants().Attributes())
                    {
                        Match binding = Regex.Match(attribute.Value, @"^\{Binding (\w+)\}$");
                        if (binding.Success)
                            list.Bindings.Add(binding.Groups[1].Value);
                    }
                }
                else if (property != null)
                {
                    foreach (XElement item in child.Elements())
                    {
                        object made = Build(component, item);
                        if (property.GetValue(target) is IList items)
                            items.Add(made);
                        else
                            property.SetValue(target, made);
                    }
                }
                else
                {
                    // The child is built and its names joined, but it is not added to its parent,
                    // whereas Silverlight puts it into the parent's content, such as Children or
                    // Content.
                    Build(component, child);
                }
            }
        }

        private static object Build(object component, XElement element)
        {
            string space = element.Name.NamespaceName;
            space = space == Presentation ? "System.Windows.Controls" : Regex.Match(space, "^clr-namespace:([^;]+)").Groups[1].Value;
            Type type = typeof(XamlLoader).Assembly.GetType(space + "." + element.Name.LocalName);
            object made = type == null ? null : Activator.CreateInstance(type);
            if (made != null)
                Join(component, made, element);
            Walk(component, made, element);
            return made;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
        // The theme's background: black, as in the dark theme.
        public Color Background { get; } = Colors.Black;
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

// Namespaces that App.xaml.cs imports and uses nothing of; a type makes each exist.
namespace System.Windows.Documents { internal static class Empty { } }
namespace System.Windows.Ink { internal static class Empty { } }
namespace System.Windows.Media.Animation { internal static class Empty { } }
