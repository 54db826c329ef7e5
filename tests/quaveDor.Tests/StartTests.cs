using System;
using System.Linq;
using System.Windows.Forms;
using quaveDor.Properties;
using Xunit;

namespace quaveDor.Tests
{
    public class StartTests
    {
        [Fact]
        public void SettingsSavedByOneWindowAreReadBackByTheNext()
        {
            using (Window first = new Window())
            {
                Ui.Run(() =>
                {
                    first.Form.checkedListBox1.Items.Clear();
                    first.Form.checkedListBox1.Items.Add("机房A：127.0.0.2\r\n127.0.0.3-4", true);
                    first.Form.checkedListBox1.Items.Add("机房B：127.0.1.2", false);
                    // A comma, a second colon, no colon, and spaces around a line.
                    first.Form.checkedListBox1.Items.Add("机房,C：备注：127.0.2.2\r\n 127.0.2.3 ", true);
                    first.Form.checkedListBox1.Items.Add("127.0.3.2", true);
                    first.Form.textBox_pool1.Text = "stratum+tcp://pool.test:3333";
                    first.Form.checkBox_pool2.Checked = false;
                    first.Form.radioButton_clear3.Checked = true;
                });
                Ui.Answer = DialogResult.OK;
                Ui.Run(() => first.Form.Close());
            }
            using (Window second = new Window(true))
            {
                Ui.Run(() =>
                {
                    CheckedListBox list = second.Form.checkedListBox1;
                    Assert.Equal(new object[] { "机房A：127.0.0.2\r\n127.0.0.3-4", "机房B：127.0.1.2", "机房,C：备注：127.0.2.2\r\n 127.0.2.3 ", "127.0.3.2" }, list.Items.Cast<object>());
                    Assert.True(list.GetItemChecked(0));
                    Assert.False(list.GetItemChecked(1));
                    Assert.Equal("stratum+tcp://pool.test:3333", second.Form.textBox_pool1.Text);
                    Assert.False(second.Form.checkBox_pool2.Checked);
                    Assert.True(second.Form.radioButton_clear3.Checked);
                    Assert.False(second.Form.radioButton_ip3.Checked);
                });
            }
        }

        [Fact]
        public void BuildTurnsTheCheckedEntriesAndTheTextLinesIntoRows()
        {
            using (Window window = new Window())
            {
                Ui.Run(() =>
                {
                    window.Form.checkedListBox1.Items.Clear();
                    window.Form.checkedListBox1.Items.Add("机房：127.0.0.7\r\n127.0.0.8", true);
                    window.Form.checkedListBox1.Items.Add("其他：127.0.0.9", false);
                    window.Form.textBox_kuaisupipei1.Text = "127";
                    window.Form.textBox_kuaisupipei2.Text = "0";
                    window.Form.textBox_kuaisupipei4.Text = "9";
                });
                // The last line is not an address: the lines before it are kept.
                window.Build("127.0.0.2\r\n127.0.0.3-4\r\n127.0.7.250-127.0.8.2\r\n3.5\r\n10-11\r\n12\r\n127x0x0x6\r\n127.0.0.a-b");
                string[] expected = { "127.0.0.7", "127.0.0.8", "127.0.0.2", "127.0.0.3", "127.0.0.4",
                    "127.0.7.250", "127.0.7.251", "127.0.7.252", "127.0.7.253", "127.0.7.254", "127.0.7.255", "127.0.8.1", "127.0.8.2",
                    "127.3.5.9", "127.0.10.9", "127.0.11.9", "127.0.12.9", "127.0.0.6" };
                Assert.Equal(expected, Ui.Run(() => window.Form.dataGridView1.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[0].Value)).ToArray()));
                Assert.Equal("总台数：18", Ui.Run(() => window.Form.label_Scan.Text));
            }
        }

        [Fact]
        public void GetIndexAndSecondToTime()
        {
            using (Window window = new Window())
            {
                Form1 form = window.Form;
                Assert.Equal("1,3", form.getIndex("a b a", "a"));
                Assert.Equal("1", form.getIndex("aaa", "aa"));
                Assert.Equal("2", form.getIndex("ba", "a"));
                Assert.Equal("正常", form.getIndex("bbb", "a"));
                Assert.Equal("空", form.getIndex(" ", "a"));
                Assert.Throws<ArgumentException>(() => form.getIndex("a", ""));
                Assert.Equal("1天1时1分1秒", form.secondToTime(90061));
                Assert.Equal("1时1分1秒", form.secondToTime(3661));
                Assert.Equal("0时0分0秒", form.secondToTime(0));
            }
        }
    }
}
