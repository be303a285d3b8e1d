// Stand-in for Silverlight's controls (System.Windows.Controls), colours and fonts
// (System.Windows.Media) and the navigation service (System.Windows.Navigation).
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Phone.Controls;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public Brush Foreground { get; set; } = new SolidColorBrush(Colors.Black);
        public FontFamily FontFamily { get; set; } = new FontFamily("Portable User Interface");
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
    }

    public class PasswordBox : Control
    {
        public string Password { get; set; } = "";
    }

    public class Button : Control
    {
        public object Content { get; set; }
        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class ItemsControl : Control
    {
        private IEnumerable itemsSource;
        public List<object> Items { get; } = new List<object>();
        // The paths that the item template binds: what the device shows of each item.
        internal List<string> Bindings { get; } = new List<string>();

        // Setting it reads the source again into Items.
        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                OnItemsChanging();
                itemsSource = value;
                Items.Clear();
                // Items is a copy taken here, so later changes to the source, even to an
                // ObservableCollection, do not show, unlike Silverlight, which follows
                // INotifyCollectionChanged; a null source throws here, whereas Silverlight accepts
                // null and empties Items.
                foreach (object item in value)
                    Items.Add(item);
                OnItemsChanged();
            }
        }

        internal virtual void OnItemsChanging()
        {
        }

        internal virtual void OnItemsChanged()
        {
        }
    }

    public class ListBox : Selector { }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace System.Windows.Controls.Primitives
{
    // A change of the selected item raises SelectionChanged to the handlers joined at that time.
    public class Selector : ItemsControl
    {
        private int selectedIndex = -1;
        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// SelectedItem is read-only here; Silverlight's Selector also lets SelectedItem be set to
        /// pick an item.
        /// </summary>
        public object SelectedItem
        {
            get { return selectedIndex < 0 ? null : Items[selectedIndex]; }
        }

        public IList SelectedItems
        {
            get { return selectedIndex < 0 ? new List<object>() : new List<object> { SelectedItem }; }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex)
                    return;
                IList removed = SelectedItems;
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(removed, SelectedItems));
            }
        }

        // A new source clears the selection.
        internal override void OnItemsChanging()
        {
            SelectedIndex = -1;
        }
    }
}

namespace System.Windows.Media
{
    public record struct Color(byte A, byte R, byte G, byte B)
    {
        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color(a, r, g, b);
        }

        public override string ToString()
        {
            return "#" + A.ToString("X2") + R.ToString("X2") + G.ToString("X2") + B.ToString("X2");
        }
    }

    public static class Colors
    {
        public static Color Black { get; } = Color.FromArgb(255, 0, 0, 0);
        public static Color Red { get; } = Color.FromArgb(255, 255, 0, 0);
        public static Color Green { get; } = Color.FromArgb(255, 0, 128, 0);
        public static Color Blue { get; } = Color.FromArgb(255, 0, 0, 255);
        public static Color Yellow { get; } = Color.FromArgb(255, 255, 255, 0);
        public static Color White { get; } = Color.FromArgb(255, 255, 255, 255);
        public static Color Orange { get; } = Color.FromArgb(255, 255, 165, 0);
        public static Color Gray { get; } = Color.FromArgb(255, 128, 128, 128);
        public static Color Brown { get; } = Color.FromArgb(255, 165, 42, 42);
        public static Color Cyan { get; } = Color.FromArgb(255, 0, 255, 255);
        public static Color Purple { get; } = Color.FromArgb(255, 128, 0, 128);
        public static Color Magenta { get; } = Color.FromArgb(255, 255, 0, 255);
    }

    public abstract class Brush { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        public override string ToString()
        {
            return Color.ToString();
        }
    }

    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; private set; }

        public override string ToString()
        {
            return Source;
        }
    }
}

namespace System.Windows.Navigation
{
    public sealed class NavigationService
    {
        private readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }

    public class NavigationEventArgs : EventArgs
    {
        public object Content { get; internal set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public Exception Exception { get; internal set; }
    }
}
