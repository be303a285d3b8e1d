/*
 * Entry page. The login button compares the two inputs with fixed literals and navigates to the
 * writing page only when both match; otherwise it shows a message. The second button opens the
 * help page.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;


namespace WriteDown
{
    public partial class MainPage : PhoneApplicationPage
    {
        // 构造函数

        public MainPage()
        {
            InitializeComponent();

        }

     

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Both values must equal the literals exactly: the comparison is ordinal and
            // case-sensitive, and the text is not trimmed.
            if(TextBox.Text == "111" && passwordBox1.Password == "111")
            {
                NavigationService.Navigate(new Uri("/WritePage.xaml", UriKind.Relative));
            }
            else
            {
                MessageBox.Show("用户名或密码不正确!", "提示", MessageBoxButton.OK);
            }
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // A relative URI resolves against the app package, so the page file must sit at the
            // root.
            NavigationService.Navigate(new Uri("/ShuoPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Plain holder for a name and password pair; nothing creates or reads it.
        /// </summary>
        public class SetPassword
        {
            private string name;

            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            private string password;

            public string Password
            {
                get { return password; }
                set { password = value; }
            }

        }
    }
       
}
