// Stand-in for Microsoft.Phone (the page, the app's frame, the app's lifetime service and its
// app bar) and for the Windows Phone Toolkit's ListPicker.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
        public NavigationService NavigationService { get; internal set; }
        public Microsoft.Phone.Shell.ApplicationBar ApplicationBar { get; set; }
    }

    // The app's one frame: shows one page and keeps the pages that it left on a back stack.
    public class PhoneApplicationFrame : UIElement
    {
        private readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();
        private readonly NavigationService navigationService;
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public PhoneApplicationFrame()
        {
            navigationService = new NavigationService(this);
        }

        public PhoneApplicationPage Content { get; private set; }

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        // Makes a new page of the view's x:Class and shows it.
        public bool Navigate(Uri source)
        {
            // The page is made and shown before Navigate returns, whereas the phone navigates
            // asynchronously and raises Navigated later.
            System.Reflection.Assembly app = Application.Current.GetType().Assembly;
            XElement view = XamlLoader.Read(app, source);
            if (view == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs { Exception = new ArgumentException("No view " + source) });
                return false;
            }
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(app.GetType((string)view.Attribute(XamlLoader.X + "Class")));
            if (Content != null)
                backStack.Push(Content);
            Show(page);
            return true;
        }

        public void GoBack()
        {
            Show(backStack.Pop());
        }

        private void Show(PhoneApplicationPage page)
        {
            page.NavigationService = navigationService;
            Content = page;
            Navigated?.Invoke(this, new NavigationEventArgs { Content = page });
            // Pages get Loaded here but no OnNavigatedTo call, which the phone makes on each page
            // it shows.
            page.OnLoaded();
        }
    }

    // While it has items one is selected, the first by default.
    public class ListPicker : Selector
    {
        internal override void OnItemsChanged()
        {
            if (Items.Count > 0)
                SelectedIndex = 0;
        }
    }
}

namespace Microsoft.Phone.Shell
{
    // App.xaml makes it; the phone raises Launching at start and Closing when the app ends.
    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        /// <summary>
        /// Nothing here raises Activated or Deactivated; the phone raises Deactivated when the app
        /// is put away and Activated when it is brought back.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        public PhoneApplicationService()
        {
            Current = this;
        }

        internal void OnLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        internal void OnClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }

    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class ApplicationBar
    {
        public List<object> Buttons { get; } = new List<object>();
        public List<object> MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public event EventHandler Click;

        internal void OnClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem { }
}
