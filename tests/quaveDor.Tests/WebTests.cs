using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace quaveDor.Tests
{
    public class WebTests
    {
        [Fact]
        public void WebPageListsTheGridRows()
        {
            using (Window window = new Window())
            {
                window.Build("127.0.0.2\r\n127.0.0.5");
                window.ScanSelected(0);
                string page = new WebClient { Encoding = Encoding.UTF8 }.DownloadString("http://127.0.0.1:" + WebServer.Port + "/");
                Assert.Contains("<th>ip</th><th>状态/nonces</th><th>型号</th>", page);
                Assert.Contains("<td>127.0.0.2</td><td>正常</td><td>95GH/s:Antminer S19</td>", page);
                Assert.Contains("<td>127.0.0.5</td>", page);
                Ui.Click(window.Form.button_webServer);
            }
        }

        [Fact]
        public void ExportWritesTheHeaderAndRowsAsGbkText()
        {
            string path = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N") + ".xls");
            using (Window window = new Window())
            {
                window.Build("127.0.0.2\r\n127.0.0.5");
                Ui.Run(() => window.Form.dataGridView1.Rows[0].Cells[2].Value = "型号A");
                Ui.SaveAs = path;
                Ui.Click(window.Form.button_exportExcel);
            }
            string[] lines = File.ReadAllLines(path, Encoding.GetEncoding("GBK"));
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("ip\t状态/nonces\t型号\t", lines[0]);
            Assert.StartsWith("127.0.0.2\t\t型号A\t", lines[1]);
            Assert.Equal(45, lines[2].Split('\t').Length - 1);
        }

        [Fact]
        public void DoubleClickOpensTheUrlForTheColumn()
        {
            using (Window window = new Window())
            {
                window.Build("127.0.0.2");
                window.ScanSelected(0);
                StringWriter console = new StringWriter();
                TextWriter original = Console.Out;
                Console.SetOut(console);
                try
                {
                    foreach (int column in new[] { 1, 28, 4 })
                    {
                        Ui.Run(() => window.Form.dataGridView1.CurrentCell = window.Form.dataGridView1.Rows[0].Cells[column]);
                        Ui.Call(window.Form, "dataGridView1_CellContentDoubleClick", window.Form.dataGridView1, new DataGridViewCellEventArgs(column, 0));
                    }
                }
                finally
                {
                    Console.SetOut(original);
                }
                string printed = console.ToString();
                Assert.Contains("http://127.0.0.2:6060/nonces", printed);
                Assert.Contains("http://root:root@127.0.0.2/#update", printed);
                Assert.Contains("http://root:root@127.0.0.2" + Environment.NewLine, printed);
            }
        }

        [Fact]
        public void ClosingAsksFirstThenSavesAndStopsTheServer()
        {
            using (Window window = new Window())
            {
                Ui.Run(() => window.Form.textBox_worker1.Text = "saved-on-close");
                Ui.Answer = DialogResult.Cancel;
                Ui.Run(() => window.Form.Close());
                Ui.Answer = DialogResult.OK;
                Assert.True(Ui.Run(() => window.Form.Visible));
                Assert.Contains("<table", new WebClient().DownloadString("http://127.0.0.1:" + WebServer.Port + "/"));
                Ui.Run(() => window.Form.Close());
                Assert.Equal("saved-on-close", quaveDor.Properties.Settings.Default.textBox_worker1);
                Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", WebServer.Port));
            }
        }
    }
}
