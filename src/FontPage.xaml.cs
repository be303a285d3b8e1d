/*
 * Lets the user choose the text font from a fixed list of families and stores the pick in App's
 * shared font static, which the writing page applies on load. Unlike the color page, selecting an
 * item does not navigate away. The user leaves through the app bar button, and the last selection
 * made stays in effect. On load the current font is matched by its family source string to
 * preselect it. The selection handler is attached only afterwards, so the preselection is not
 * taken as a user choice.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media;


namespace WriteDown
{
    public partial class FontPage : PhoneApplicationPage
    {
        List<FontItem> list = new List<FontItem>();
        public FontPage()
        {
            InitializeComponent();
            // Name is only the label shown in the list. Matching uses the FontFamily source, so
            // the label and the family string can differ.
            list.Add(new FontItem { FontFamily = new FontFamily("Arial"), Name = "宋体" });
            list.Add(new FontItem { FontFamily = new FontFamily("Arial Black"), Name = "黑宋体" });
            list.Add(new FontItem { FontFamily = new FontFamily("Calibri"), Name = "默认字体" });
            list.Add(new FontItem { FontFamily = new FontFamily("Comic Sans MS"), Name = "Comic Sans MS" });
            list.Add(new FontItem { FontFamily = new FontFamily("Courier New"), Name = "Courier New" });
            list.Add(new FontItem { FontFamily = new FontFamily("DengXian"), Name = "DengXian" });
            list.Add(new FontItem { FontFamily = new FontFamily("Georgia"), Name = "Georgia" });
            list.Add(new FontItem { FontFamily = new FontFamily("Lucida Sans Unicode"), Name = "Lucida Sans Unicode" });
            list.Add(new FontItem { FontFamily = new FontFamily("Microsoft MHei"), Name = "Microsoft MHei" });
            list.Add(new FontItem { FontFamily = new FontFamily("Microsoft NeoGothic"), Name = "Microsoft NeoGothic" });
            list.Add(new FontItem { FontFamily = new FontFamily("Segoe WP"), Name = "Segoe WP" });
            list.Add(new FontItem { FontFamily = new FontFamily("Portable User Interface"), Name = "Portable User Interface" });
            list.Add(new FontItem { FontFamily = new FontFamily("Segoe WP Black"), Name = "Segoe WP Black" });
            list.Add(new FontItem { FontFamily = new FontFamily("Segoe WP Bold"), Name = "Segoe WP Bold" });
            list.Add(new FontItem { FontFamily = new FontFamily("Segoe WP Light"), Name = "Segoe WP Light" });
            list.Add(new FontItem { FontFamily = new FontFamily("Segoe WP Semibold"), Name = "Segoe WP Semibold" });
            list.Add(new FontItem { FontFamily = new FontFamily("Segoe WP SemiLight"), Name = "Segoe WP SemiLight" });
            list.Add(new FontItem { FontFamily = new FontFamily("Tahoma"), Name = "Tahoma" });
            list.Add(new FontItem { FontFamily = new FontFamily("Times New Roman"), Name = "Times New Roman" });
            list.Add(new FontItem { FontFamily = new FontFamily("Trebuchet MS"), Name = "Trebuchet MS" });
            list.Add(new FontItem { FontFamily = new FontFamily("Verdana"), Name = "Verdana" });
            list.Add(new FontItem { FontFamily = new FontFamily("Webdings"), Name = "Webdings" });
            list.Add(new FontItem { FontFamily = new FontFamily("Yu Gothic"), Name = "Yu Gothic" });
            listbox.ItemsSource = list;
        }
        void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Uses the first added item, so it needs a selection change that adds one. Each later
            // pick overwrites the previous one.
            App.fontfamily = ((FontItem)e.AddedItems[0]).FontFamily;
        }
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // The null check skips matching when the static has been set to null. With the
                // default Arial family the loop stops at index 0. If no entry matches, nothing is
                // preselected.
                if (App.fontfamily != null && list[i].FontFamily.Source == App.fontfamily.Source)
                {

                    listbox.SelectedIndex = i;
                    break;
                }
            }
            // Attached after preselection because setting SelectedIndex raises SelectionChanged.
            listbox.SelectionChanged += ListBox_SelectionChanged;

        }
    }
    /// <summary>
    /// Row model whose FontFamily and Name the list box items display.
    /// </summary>
    public class FontItem
    {
        public FontFamily FontFamily { get; set; }
        public String Name { get; set; }

    }
}
