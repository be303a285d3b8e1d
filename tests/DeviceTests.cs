/*
 * These tests run Example.dll as a separate process, feed it text commands on standard input and
 * check what it prints. Each test starts from a deleted isostore folder, so entries saved by one
 * test never reach another. Start returns the printed text, and Row builds the expected list line
 * for one saved entry. A second Start call inside a test reads back what the first one saved.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace WriteDown.Tests
{
    // Starts WriteDown as the example does, on an empty isolated storage, and types the device's commands.
    public class DeviceTests
    {
        /// <summary>
        /// Types 111 as both the user name and the password, then taps the login button.
        /// </summary>
        private const string Login = "type TextBox 111\ntype passwordBox1 111\ntap button1\n";
        /// <summary>
        /// The second save doesn't retype the date, because a save empties only textBox3 and keeps
        /// textBox1.
        /// </summary>
        private const string SaveTwo = Login + "type textBox1 2012-02\ntype textBox3 one\nbar 0\ntype textBox3 two\nbar 0\n";
        private static readonly string Isostore = Path.Combine(AppContext.BaseDirectory, "isostore");

        /// <summary>
        /// xUnit creates a new instance for each test, so this deletion runs before every test.
        /// </summary>
        public DeviceTests()
        {
            if (Directory.Exists(Isostore))
                Directory.Delete(Isostore, true);
        }

        // What the device printed for the commands.
        private static string Start(string commands)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            info.RedirectStandardInput = info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                process.StandardInput.Write(commands);
                // Closing the input lets the program reach the end of its commands; otherwise
                // ReadToEnd could wait forever.
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        // A row of Show_LB: date, weather and text.
        private static string Row(int index, int month, string weather, string text)
        {
            // The date is formatted with the current culture. For example, Row(0, 2, "晴天", "kept")
            // is four spaces, then "0 ", then the 1 February 2012 date, the weather and the text.
            return "    " + index + " " + new DateTime(2012, month, 1) + " " + weather + " " + text + "\n";
        }

        [Fact]
        public void StartCreatesEncryptedDatabaseThatLaterStartsKeep()
        {
            Start(Login + "type textBox1 2012-02\ntype textBox3 kept\nbar 0\n");
            // Only the first 16 bytes are read, the length of the plain SQLite header compared
            // below.
            byte[] head = File.ReadAllBytes(Path.Combine(Isostore, "test.sdf")).Take(16).ToArray();
            Assert.NotEqual("SQLite format 3\0", Encoding.ASCII.GetString(head));
            // A fresh process still lists the entry, so the stored file opens again after login.
            Assert.Contains(Row(0, 2, "晴天", "kept"), Start(Login + "bar 2\nshow\n"));
        }

        [Fact]
        public void LoginOpensWritePageOnlyWithTheRightPassword()
        {
            // Password 12 is refused and the app stays on MainPage. The correct login that follows
            // ends on WritePage.
            string output = Start("type TextBox 111\ntype passwordBox1 12\ntap button1\nshow\n" + Login);
            Assert.Contains("[提示] 用户名或密码不正确!\nMainPage\n", output);
            Assert.EndsWith("-> WritePage\n", output);
        }

        [Fact]
        public void SaveStoresEntryAndEmptiesOnlyTheText()
        {
            // Picks weather item 1, and the date uses a slash, which the row reads as March.
            string output = Start(Login + "pick TianQi_LP 1\ntype textBox1 2012/03\ntype textBox3 rain\nbar 0\nbar 2\nshow\n");
            Assert.Contains("[提示] 保存成功!\nWritePage\n  textBox1 (TextBox) \"2012/03\"", output);
            Assert.Contains("  * 1 阴天\n", output);
            Assert.Contains("textBox3 (TextBox) \"\"", output);
            Assert.Contains(Row(0, 3, "阴天", "rain"), output);
        }

        [Fact]
        public void SaveRefusesMissingDateOrTextBadDateAndTooLongText()
        {
            // Four saves fail: text with no date, date abc, cleared text, and an 801-character
            // text. A save of a then succeeds.
            string output = Start(Login + "type textBox3 a\nbar 0\ntype textBox1 abc\nbar 0\ntype textBox3\ntype textBox1 2012-02\nbar 0\n"
                + "type textBox3 " + new string('x', 801) + "\nbar 0\ntype textBox3 a\nbar 0\nbar 2\nshow\n");
            Assert.Contains("[] 请输入日期和内容!\n[] 日期格式不正确!\n[] 请输入日期和内容!\n[] SQLite Error 19", output);
            Assert.Contains("[提示] 保存成功!\n", output);
            // After all these saves the list holds exactly one row, followed at once by the bar 0
            // line.
            Assert.Contains("Show_LB (ListBox) \n" + Row(0, 2, "晴天", "a") + "  bar 0", output);
        }

        [Fact]
        public void ListShowsEntriesInTheOrderStored()
        {
            Assert.Contains(Row(0, 2, "晴天", "one") + Row(1, 2, "晴天", "two"), Start(SaveTwo + "bar 2\nshow\n"));
        }

        [Fact]
        public void DeleteAsksThenRemovesThePickedEntry()
        {
            string output = Start(SaveTwo + "bar 1\nbar 2\npick Show_LB 0\nbar 1\ncancel\nshow\nbar 1\nok\nshow\n");
            Assert.Contains("[] 请选择要删除的内容!\n[提示] 确定要删除吗?\n", output);
            // Substring(6) drops the "    0 " prefix, so the picked row appears after the "  * 0 "
            // marker.
            Assert.Contains("  * 0 " + Row(0, 2, "晴天", "one").Substring(6) + Row(1, 2, "晴天", "two"), output);
            Assert.Contains("Show_LB (ListBox) \n" + Row(0, 2, "晴天", "two") + "  bar 0", output);
            // A new process no longer shows "one", so the deletion was stored.
            Assert.DoesNotContain("one", Start(Login + "bar 2\nshow\n"));
        }

        [Fact]
        public void HelpOpensFromMainPageAndWritePage()
        {
            string output = Start("tap button2\nshow\nbar 0\n" + Login + "menu 2\n");
            Assert.Contains("-> ShuoPage\nShuoPage\n  Sh_LB (ListBox) \n    0 　　这是一个记录本软件，主要\n", output);
            Assert.Contains("    10 后再保存。\n  bar 0: 返回\n-> MainPage\n", output);
            Assert.EndsWith("-> WritePage\n-> ShuoPage\n", output);
        }

        [Fact]
        public void ColourPickedOnColorPageColoursTheText()
        {
            // Blue is picked on the colour page, and WritePage is then shown twice.
            string output = Start(Login + "bar 3\nshow\npick listbox 3\nshow\nmenu 0\nshow\nbar 0\nshow\n");
            Assert.Contains("  * 1 #FFFFFFFF #FFFF0000 Red\n", output);
            Assert.Contains("-> WritePage\nWritePage\n", output);
            Assert.Contains("  * 3 #FFFFFFFF #FF0000FF Blue\n", output);
            // Three pieces from Split mean exactly two WritePage dumps show textBox3 in blue.
            Assert.Equal(3, output.Split("textBox3 (TextBox) \"\" colour #FF0000FF").Length);
        }

        [Fact]
        public void FontPickedOnFontPageIsUsedBackOnWritePage()
        {
            string output = Start(Login + "menu 1\nshow\npick listbox 4\nbar 0\nshow\nmenu 1\nshow\nback\n");
            Assert.Contains("  * 0 宋体 Arial\n", output);
            Assert.Contains("  bar 0: 返回\n-> WritePage\nWritePage\n", output);
            // The red colour shown here is the default that the colour page marks at start.
            Assert.Contains("textBox3 (TextBox) \"\" colour #FFFF0000 font Courier New\n", output);
            Assert.Contains("  * 4 Courier New Courier New\n", output);
            Assert.EndsWith("-> WritePage\n", output);
        }
    }
}
