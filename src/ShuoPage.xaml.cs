/*
 * Shows the app's help text as a list of fixed short lines. Each SM item holds one line, and the
 * list is bound to a list box. The app bar button opens the main page by URI.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;


namespace WriteDown
{
    public partial class ShuoPage : PhoneApplicationPage
    {
        public ShuoPage()
        {
            InitializeComponent();
            // Each entry becomes one row, and the Add order is the reading order.
            list.Add(new SM { ShuoMing = "　　这是一个记录本软件，主要" });
            list.Add(new SM { ShuoMing = "用来记录心中所想，设置的有用户" });
            list.Add(new SM { ShuoMing = "名和密码，原始的用户名为111，" });
            list.Add(new SM { ShuoMing = "原始的密码为111。进入主页面后" });
            list.Add(new SM { ShuoMing = "可以改变字体的颜色和字体的类" });
            list.Add(new SM { ShuoMing = "型，记录结束后可以保存，还可" });
            list.Add(new SM { ShuoMing = "以查询已保存过的日记，如果不" });
            list.Add(new SM { ShuoMing = "想保留某篇日记，还可以删除。" });
            list.Add(new SM { ShuoMing = "　　输入日期时，日期的格式为" });
            list.Add(new SM { ShuoMing = "2012-02或2012/02,一般有内容之" });
            list.Add(new SM { ShuoMing = "后再保存。" });
            Sh_LB.ItemsSource = list;
        }
        /// <summary>
        /// The field initializer runs before the constructor body, so the list already exists when
        /// the Adds above run.
        /// </summary>
        private List<SM> list = new List<SM>();
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // Navigate pushes a new main page instance rather than going back, so the back stack
            // keeps this page.
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
    }
    public class SM
    {
        public string ShuoMing { get; set; }
    }
}
