using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace quaveDor.Tests
{
    public class WindowTests
    {
        [Fact]
        public void IpListEntriesAreAddedChangedAndRemovedThroughTheirWindows()
        {
            using (Window window = new Window())
            {
                Form1 form = window.Form;
                Ui.Click(form.button_add);
                Ui.Run(() =>
                {
                    form.form3.textBox2.Text = "机房C";
                    form.form3.textBox1.Text = "127.0.0.2\r\n127.0.0.3";
                });
                Ui.Click(form.form3.button_save);
                Ui.Click(form.button_add);
                Ui.Run(() => { form.form3.textBox2.Text = "机房D"; form.form3.textBox1.Text = "127.0.0.4"; });
                Ui.Click(form.form3.button_save);
                Ui.Run(() =>
                {
                    Assert.Null(form.form3);
                    form.checkedListBox1.SetItemChecked(0, false);
                    form.checkedListBox1.SelectedIndex = 0;
                });
                // A double-click opens the entry; saving puts the change in its place.
                Ui.Call(form, "checkedListBox1_MouseDoubleClick", form.checkedListBox1, new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0));
                Ui.Run(() =>
                {
                    Assert.Equal(new object[] { 0, "机房C", "127.0.0.2\r\n127.0.0.3" }, new object[] { form.form3.index, form.form3.textBox2.Text, form.form3.textBox1.Text });
                    form.form3.textBox1.Text = "127.0.0.2-5";
                });
                Ui.Click(form.form3.button_save);
                Ui.Run(() =>
                {
                    Assert.Equal(new object[] { "机房C：127.0.0.2-5", "机房D：127.0.0.4" }, form.checkedListBox1.Items.Cast<object>());
                    Assert.False(form.checkedListBox1.GetItemChecked(0));
                    // ip范围 checks all, and unchecked it inverts each entry.
                    form.checkBox1.CheckState = CheckState.Checked;
                    Assert.True(form.checkedListBox1.GetItemChecked(0) && form.checkedListBox1.GetItemChecked(1));
                    form.checkedListBox1.SetItemChecked(1, false);
                    form.checkBox1.CheckState = CheckState.Unchecked;
                    Assert.False(form.checkedListBox1.GetItemChecked(0));
                    Assert.True(form.checkedListBox1.GetItemChecked(1));
                    form.checkedListBox1.SelectedIndex = 1;
                });
                Ui.Click(form.button_del);
                Ui.Answer = DialogResult.OK;
                Ui.Run(() => form.Close());
            }
            using (Window window = new Window(true))
            {
                Ui.Run(() =>
                {
                    Assert.Equal(new object[] { "机房C：127.0.0.2-5" }, window.Form.checkedListBox1.Items.Cast<object>());
                    Assert.False(window.Form.checkedListBox1.GetItemChecked(0));
                });
            }
        }

        [Fact]
        public void NetworkWindowSetsStaticAndDhcp()
        {
            using (Window window = new Window())
            {
                Form1 form = window.Form;
                window.Build("127.0.6.2\r\n127.0.6.4");
                window.Select(1, 0);
                Ui.Click(form.button_ConfigureIp);
                Form2 form2 = Ui.Run(() => form.form2);
                Ui.Run(() =>
                {
                    form2.textBox_From2Ip.Text = "127.0.6.2\r\n127.0.6.4";
                    form2.textBox_netmask.Text = "255.255.0.0";
                    form2.textBox_gateway.Text = "127.0.6.1";
                    form2.textBox_dns.Text = "127.0.0.53";
                    form2.radioButton_static.Checked = true;
                });
                Ui.Click(form2.button_setIp);
                Ui.WaitUntil(() => window.Status(0) == "已配置ip" && window.Status(1) == "已配置ip", 60);
                window.ScanSelected(0);
                Assert.Equal(new[] { "Static", "255.255.0.0", "127.0.6.1", "127.0.0.53" }, new[] { 32, 33, 34, 35 }.Select(c => window.Cell(0, c)));

                window.Select(0, 1);
                Ui.Run(() => { form2.radioButton_DHCP.Checked = true; form.dataGridView1.Rows[0].Cells[1].Value = ""; form.dataGridView1.Rows[1].Cells[1].Value = ""; });
                Ui.Click(form2.button_setIp);
                Ui.WaitUntil(() => window.Status(0) == "已配置ip" && window.Status(1) == "已配置ip", 60);
                Ui.WaitUntil(() => (string)Stub.State("127.0.6.4")["proto"] == "dhcp", 20);
                window.ScanSelected(0);
                Assert.Equal("DHCP", window.Cell(0, 32));

                Ui.Run(() => form2.Close());
                Ui.Run(() => Assert.Null(form.form2));
                Assert.Equal("127.0.6.2\r\n127.0.6.4", quaveDor.Properties.Settings.Default.textBox_From2Ip);
            }
        }
    }
}
