/*
 * Lets the user pick the text color from a fixed list of twelve solid brushes. The choice is
 * written to the static on App, and the page then navigates back. On load it preselects the entry
 * whose color equals the current brush. The selection handler is attached only after that, so the
 * initial selection neither writes back nor leaves the page. BrushItem supplies each row's brush
 * and label, plus a contrast brush chosen from the host background.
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
    public partial class ColorPage : PhoneApplicationPage
    {
        /// <summary>
        /// The order of entries here is the order shown and the index used for preselection.
        /// </summary>
        private List<BrushItem> list = new List<BrushItem>();
        public ColorPage()
        {
            InitializeComponent();
            list.Add(new BrushItem { Brush = new SolidColorBrush(Colors.Black), Name = "Black" });
            list.Add(new BrushItem { Brush = new SolidColorBrush(Colors.Red), Name = "Red" });
            list.Add(new BrushItem { Brush = new SolidColorBrush(Colors.Green), Name = "Green" });
            list.Add(new BrushItem { Brush = new SolidColorBrush(Colors.Blue), Name = "Blue" });
            list.Add(new BrushItem { Brush = new SolidColorBrush(Colors.Yellow), Name = "Yellow" });
            list.Add(new BrushItem { Brush = new SolidColorBrush(Colors.White), Name = "White" });
            list.Add(new BrushItem { Brush = new SolidColorBrush(Colors.Orange), Name = "Orange" });
            list.Add(new BrushItem { Brush = new SolidColorBrush(Colors.Gray), Name = "Gray" });
            list.Add(new BrushItem { Brush = new SolidColorBrush(Colors.Brown), Name = "Brown" });
            list.Add(new BrushItem { Brush = new SolidColorBrush(Colors.Cyan), Name = "Cyan" });
            list.Add(new BrushItem { Brush = new SolidColorBrush(Colors.Purple), Name = "Purple" });
            list.Add(new BrushItem { Brush = new SolidColorBrush(Colors.Magenta), Name = "Magenta" });
            listbox.ItemsSource = list;
        }

        void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
                // Takes the first added item, so it relies on a selection change that adds one. It
                // then returns at once.
                App.Brush = ((BrushItem)e.AddedItems[0]).Brush;
                NavigationService.GoBack();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Compares colors rather than brush instances, because App.Brush is never one of
                // these list objects. With the default red, this matches at index 1 and stops.
                if (((SolidColorBrush)list[i].Brush).Color == ((SolidColorBrush)App.Brush).Color)
                {
                    listbox.SelectedIndex = i;
                    break;
                }
            }
            // Setting SelectedIndex above raises SelectionChanged. Attaching the handler only now
            // keeps that preselection from navigating back immediately.
            listbox.SelectionChanged += ListBox_SelectionChanged;

        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }
    }

    public class BrushItem
    {
        public Brush Brush { get; set; }
        public String Name { get; set; }
        /// <summary>
        /// Computed on each read: white when the host background is black, black otherwise, giving
        /// a fresh brush every time.
        /// </summary>
        public Brush BackBrush
        {
            get
            {
                Color c =new Color();
                if (App.Current.Host.Background == Colors.Black)
                {
                    c = Colors.White;
                }
                else
                {
                    c = Colors.Black;
                }
                return new SolidColorBrush(c);
            }
        }
    }
}
