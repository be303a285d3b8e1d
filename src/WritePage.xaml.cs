/*
 * Writes a diary entry, and lists or deletes saved ones, all through one data context opened with
 * the same connection string as App's launch check. Saving parses the date box, takes the weather
 * from the picker, inserts a Writing row and submits it. Deleting first looks the selected row up
 * again by ID in the same context. The list box is bound to the table itself, so each rebind
 * reruns the query. On load the text box takes the color and font last set on the color and font
 * pages.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media;


namespace WriteDown
{
    public partial class WritePage : PhoneApplicationPage
    {
        /// <summary>
        /// Opened but never used.
        /// </summary>
        private IsolatedStorageFile isf;
        public WritePage()
        {
            InitializeComponent();
            isf = IsolatedStorageFile.GetUserStoreForApplication();
            lp.Items.Add("晴天");
            lp.Items.Add("阴天");
            lp.Items.Add("雨雪");
            // The picker shown on the page uses lp's item collection as its source, so its options
            // are the three strings added above.
            TianQi_LP.ItemsSource = lp.Items;
        }
        /// <summary>
        /// Field initializers run before the constructor body, so lp already exists when the
        /// constructor adds items to it.
        /// </summary>
        private ListPicker lp = new ListPicker();
        //数据库连接
        Rijibendb ri = new Rijibendb("Data Source='isostore:/test.sdf';Password=123");

        private void Color_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/ColorPage.xaml", UriKind.Relative));
        }

        private void ApplicationBarMenuItem_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/ColorPage.xaml", UriKind.Relative));
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every load, including the return from the color or font page, so a choice
            // made there shows at once.
            textBox3.Foreground = App.Brush;
            textBox3.FontFamily = App.fontfamily;
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // Only empty strings are rejected. Whitespace passes this check and then reaches the
            // date parse.
            if (textBox1.Text != "" && textBox3.Text != "")
            {
                Writing wr = new Writing();
                try
                {
                    DateTime tr;
                    // Parsing uses the current culture. For example, 2012-02 parses to the first
                    // of February 2012.
                    if (DateTime.TryParse(textBox1.Text, out tr))
                    {
                        wr.DateDay = DateTime.Parse(textBox1.Text);
                        wr.TianQi = TianQi_LP.SelectedItem.ToString();
                        wr.WritingStr = textBox3.Text;
                        ri.Writings.InsertOnSubmit(wr);
                        try
                        {
                            ri.SubmitChanges();
                        }
                        catch
                        {
                            // Takes back the failed insert so that the next save does not send it
                            // again.
                            ri.Writings.DeleteOnSubmit(wr);
                            // Rethrown so the outer catch shows the error and the success message
                            // and clearing are skipped.
                            throw;
                        }
                        MessageBox.Show("保存成功!", "提示", MessageBoxButton.OK);
                        // Only the content is cleared, so the date remains for the next entry.
                        textBox3.Text = "";
                    }
                    else
                    {
                        MessageBox.Show("日期格式不正确!");
                    }
                }
                catch (Exception ex)
                {
                    // Shows the message of any exception from the save path, including a failed
                    // submit.
                    MessageBox.Show(ex.Message);
                }
            }
            else
            {
                MessageBox.Show("请输入日期和内容!");
            }

        }

        /// <summary>
        /// Returns false with a prompt when nothing is selected, so the delete handler stops before
        /// asking for confirmation.
        /// </summary>
        private bool ValdateListSelect()
        {
            if (Show_LB.SelectedItems.Count == 0)
            {
                MessageBox.Show("请选择要删除的内容!");
                return false;
            }
            else
            {
                return true;
            }
        }

        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            if (ValdateListSelect())
            {
                try
                {
                    if (MessageBox.Show("确定要删除吗?", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        Writing wrr = Show_LB.SelectedItem as Writing;
                        // Single throws when no row has that ID, and a null wrr throws as well.
                        // Both reach the catch below, which reports the item as missing.
                        ri.Writings.DeleteOnSubmit(ri.Writings.Single(rr => rr.ID == wrr.ID));
                        ri.SubmitChanges();
                        // Rebinding to the table runs the query again, so the deleted row drops
                        // out of the list.
                        Show_LB.ItemsSource = ri.Writings;
                    }
                }
                catch
                {
                    MessageBox.Show("删除的项目不存在!");
                }
            }
        }

        private void ApplicationBarIconButton_Click_2(object sender, EventArgs e)
        {
            // Binding the table queries it when the list box enumerates it, so entries saved since
            // the last listing appear.
            Show_LB.ItemsSource = ri.Writings;
        }

        private void ApplicationBarMenuItem_Click_1(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/FontPage.xaml", UriKind.Relative));
        }

        private void ApplicationBarMenuItem_Click_2(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/ShuoPage.xaml", UriKind.Relative));
        }
    }
}
