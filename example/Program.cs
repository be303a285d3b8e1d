// The start, doing the phone's part: makes App, raises Launching, opens the manifest's DefaultTask
// page, then runs the device's commands (see README) from standard input on the page shown.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WriteDown.Example
{
    public static class Program
    {
        /// <summary>
        /// Exits with 0 when input ends, or back is given on the first page, and Closing then runs;
        /// exits with 1 once app code throws an exception that no UnhandledException handler marks
        /// as handled.
        /// </summary>
        public static int Main()
        {
            App app = new App();
            // Reports each page the frame shows, whether by Navigate or GoBack, as '-> ' and the
            // page's type name.
            app.RootFrame.Navigated += (sender, e) => Console.WriteLine("-> " + e.Content.GetType().Name);
            XElement manifest = XElement.Load(typeof(App).Assembly.GetManifestResourceStream("WMAppManifest.xml"));
            // Single throws unless the manifest has exactly one DefaultTask;
            // NavigationPage="MainPage.xaml" gives the relative URI /MainPage.xaml.
            Uri start = new Uri("/" + manifest.Descendants("DefaultTask").Single().Attribute("NavigationPage").Value, UriKind.Relative);
            // Launching and the first navigation share one Run, so an exception from either goes
            // to UnhandledException; if it stays unhandled, no command is read.
            if (!Run(app, () => { PhoneApplicationService.Current.OnLaunching(); app.RootFrame.Navigate(start); }))
                return 1;
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Action action;
                try
                {
                    action = Command(app.RootFrame, line);
                }
                catch (Exception e)
                {
                    // A line that names no command, element or valid index is reported with '? '
                    // and skipped, and never reaches UnhandledException.
                    Console.WriteLine("? " + e.Message);
                    continue;
                }
                // Only back with an empty back stack gives null: the loop ends and the app closes
                // as it does at the end of input.
                if (action == null)
                    break;
                if (!Run(app, action))
                    return 1;
            }
            return Run(app, PhoneApplicationService.Current.OnClosing) ? 0 : 1;
        }

        // Runs the app's code; an exception out of it raises UnhandledException and, unless that
        // handles it, ends the app with its message.
        private static bool Run(App app, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                // A handled exception counts as success, so the session goes on with the app as
                // the failed action left it.
                if (app.OnUnhandledException(e))
                    return true;
                Console.WriteLine(e.Message);
                return false;
            }
        }

        // The action that a command line stands for on the page shown; null where it closes the app.
        private static Action Command(PhoneApplicationFrame frame, string line)
        {
            // The split keeps at most three parts, so typed text keeps its spaces: 'type Title buy
            // milk' gives type, Title and 'buy milk'.
            string[] words = line.Split(new[] { ' ' }, 3);
            PhoneApplicationPage page = frame.Content;
            switch (words[0])
            {
                case "show":
                    return () => Show(page);
                case "type":
                    string text = words.Length > 2 ? words[2] : "";
                    // A PasswordBox is checked first because it is not a TextBox, so Find<TextBox>
                    // would reject it.
                    if (page.FindName(words[1]) is PasswordBox password)
                        return () => password.Password = text;
                    // Elements are looked up now, not inside the action, so a wrong name comes
                    // back as '? no TextBox Name' rather than as an app exception.
                    TextBox box = Find<TextBox>(page, words[1]);
                    return () => box.Text = text;
                case "tap":
                    return Find<Button>(page, words[1]).OnClick;
                case "pick":
                    Selector list = Find<Selector>(page, words[1]);
                    int index = int.Parse(words[2]);
                    // Checks that the list has such an item.
                    _ = list.Items[index];
                    return () => list.SelectedIndex = index;
                case "bar":
                    // A page without an app bar, an index out of range or a non-number throws here
                    // and is reported as a bad command.
                    return ((ApplicationBarMenuItem)page.ApplicationBar.Buttons[int.Parse(words[1])]).OnClick;
                case "menu":
                    return ((ApplicationBarMenuItem)page.ApplicationBar.MenuItems[int.Parse(words[1])]).OnClick;
                case "back":
                    return frame.CanGoBack ? frame.GoBack : null;
                default:
                    throw new ArgumentException("no command " + words[0]);
            }
        }

        private static T Find<T>(PhoneApplicationPage page, string name) where T : class
        {
            return page.FindName(name) as T ?? throw new ArgumentException("no " + typeof(T).Name + " " + name);
        }

        // The page's name, each named element with its state, and the app bar.
        private static void Show(PhoneApplicationPage page)
        {
            Console.WriteLine(page.GetType().Name);
            foreach (KeyValuePair<string, object> named in page.Names)
            {
                // Each named element gets one line: a TextBox with its quoted text, colour and
                // font, a PasswordBox as one bullet per character so that only its length shows,
                // and a Button with its content.
                Console.WriteLine("  " + named.Key + " (" + named.Value.GetType().Name + ") " + named.Value switch
                {
                    TextBox box => "\"" + box.Text + "\" colour " + box.Foreground + " font " + box.FontFamily,
                    PasswordBox box => new string('•', box.Password.Length),
                    Button button => button.Content,
                    _ => ""
                });
                // A list's items follow, numbered as pick takes them, with '*' on the selected
                // one; SelectedIndex -1 marks none.
                if (named.Value is Selector list)
                {
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        object item = list.Items[i];
                        // Without template bindings the item itself is printed; otherwise the
                        // values of the bound properties are printed, joined by spaces.
                        Console.WriteLine((i == list.SelectedIndex ? "  * " : "    ") + i + " " + (list.Bindings.Count == 0 ? item
                            : string.Join(" ", list.Bindings.Select(path => item.GetType().GetProperty(path).GetValue(item)))));
                    }
                }
            }
            if (page.ApplicationBar != null)
            {
                for (int i = 0; i < page.ApplicationBar.Buttons.Count; i++)
                    Console.WriteLine("  bar " + i + ": " + ((ApplicationBarMenuItem)page.ApplicationBar.Buttons[i]).Text);
                for (int i = 0; i < page.ApplicationBar.MenuItems.Count; i++)
                    Console.WriteLine("  menu " + i + ": " + ((ApplicationBarMenuItem)page.ApplicationBar.MenuItems[i]).Text);
            }
        }
    }
}
