/*
 * Holds app-wide state that the pages share through static fields, and sets up the phone frame.
 * The font and brush statics are read by the writing page when it loads, and the color and font
 * pages replace them when the user picks an item. Nothing stores them, so a choice lasts only
 * while the process runs. The launch handler opens the local database with the same connection
 * string the writing page uses and creates the file if it is absent. The frame is built in the
 * constructor but becomes the root visual only after its first navigation completes.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.Data.Linq;

namespace WriteDown
{
    public partial class App : Application
    {
        /// <summary>
        /// Static, so one value is shared by every page for the life of the process.
        /// </summary>
        public static string ShuoMing;
        public static string Name;
        public static string PassWord;

        /// <summary>
        /// 提供对电话应用程序的根框架的轻松访问。
        /// </summary>
        /// <returns>电话应用程序的根框架。</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }
        /// <summary>
        /// Instance list on App; nothing fills or reads it.
        /// </summary>
        public List<Writing> list = new List<Writing>();
        /// <summary>
        /// Stays 0 until something assigns it.
        /// </summary>
        public static double Size;
        /// <summary>
        /// Default text color until the color page replaces it. The color page casts this to
        /// SolidColorBrush when preselecting, so anything assigned here must be a SolidColorBrush.
        /// </summary>
        public static Brush Brush = new SolidColorBrush(Colors.Red);
        /// <summary>
        /// Default font. The font page finds the matching entry by comparing FontFamily.Source
        /// strings, so this preselects the entry built with the same family name.
        /// </summary>
        public static FontFamily fontfamily= new FontFamily("Arial");       
        /// <summary>
        /// 构造对象初始值设定项。
        /// </summary>
        public App()
        {
            // 全局处理未捕获的异常。
            UnhandledException += Application_UnhandledException;

            // 标准 Silverlight 初始化
            InitializeComponent();

            // 特定于电话的初始化
            InitializePhoneApplication();

            // 显示当前配置文件的图形分析信息。
            if (Debugger.IsAttached)
            {
                // 显示当前帧速率计数器。
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // 调试时禁用用户空闲检测。
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }

        }

        // 启动应用程序(例如，从"开始"菜单)时执行的代码
        // 执行此代码后激活应用程序
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // The context is opened only to check for the file and is disposed right after. The
            // connection string must stay identical to the writing page's so that both reach the
            // same database.
            using (Rijibendb db = new Rijibendb(
                "Data Source='isostore:/test.sdf';Password=123"))
            {
                // Creating the database only when it is absent keeps saved entries across
                // launches. CreateDatabase fails on an existing database.
                if (db.DatabaseExists() == false)
                {
                    db.CreateDatabase();
                }
            }
        }

        // 激活应用程序(使其置于前台)时执行的代码
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        // 停用应用程序(将其发送到后台)时执行的代码
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // 关闭应用程序时执行的代码(如，用户点击“后退”)
        // 执行此代码后应用程序将无法激活。
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // 导航失败时执行的代码
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // Without a debugger nothing happens here, and the failure is not marked handled.
            if (Debugger.IsAttached)
            {
                // 导航已失败；中断到调试器中
                Debugger.Break();
            }
        }

        // 出现未处理的异常时执行的代码
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // 发生未处理的异常；中断到调试器中
                Debugger.Break();
            }
        }

        #region 电话应用程序初始化

        // 避免双重初始化
        private bool phoneApplicationInitialized = false;

        // 除非已找到异常情况，否则请勿向此方法中添加任何其他代码
        // 并且可以自动进行布局和将 UI 呈现到可接受的状态中。
        private void InitializePhoneApplication()
        {
            // Guard so that a second call does not create a second frame or attach the handlers
            // twice.
            if (phoneApplicationInitialized)
                return;

            // 创建框架但先不将其设置为 RootVisual；这允许将初始屏幕保持活动状态，直至
            // 已为呈现做好准备。
            RootFrame = new PhoneApplicationFrame();
            // RootVisual is set only in this handler, after the first navigation, so the splash
            // screen stays up until the first page can render.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // 处理导航失败
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // 确保不会再次初始化电话
            phoneApplicationInitialized = true;
        }

        // 除非已找到异常情况，否则请勿向此方法中添加任何其他代码
        // 并且可以自动进行布局和将 UI 呈现到可接受的状态中。
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // 设置根视觉效果以允许应用程序呈现
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // 删除此处理程序，因为不再需要它
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion

    }
}
