using System;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace quaveDor.Tests
{
    /// <summary>
    /// The jobs on the selected miners, on an AntMiner (row 0), a GoldShell (row 1) and a
    /// WhatMiner (row 2), each read back by a rescan.
    /// </summary>
    public class ActionTests : IDisposable
    {
        private readonly Window window = new Window();
        private Form1 Form { get { return window.Form; } }

        public ActionTests()
        {
            window.Build("127.0.4.2\r\n127.0.4.3\r\n127.0.4.4");
        }

        public void Dispose()
        {
            window.Dispose();
        }

        private static string[] Pools(string ip)
        {
            return Stub.State(ip)["pools"].Select(p => p["url"] + " " + p["user"]).ToArray();
        }

        [Fact]
        public void RebootStartsEachMinersRunningTimeAgain()
        {
            window.Run(Form.button_RestartSelected, Form.label_Reboot, 0, 1, 2);
            Assert.Equal(new[] { "已重启", "已重启", "已重启" }, new[] { 0, 1, 2 }.Select(window.Status));
            Ui.WaitUntil(() => new[] { "127.0.4.2", "127.0.4.3", "127.0.4.4" }.All(ip => (int)Stub.State(ip)["elapsed"] < 60), 20);
            window.ScanSelected(0, 1, 2);
            Assert.StartsWith("0时0分", window.Cell(0, 6));
            Assert.StartsWith("0d 0h 0m", window.Cell(1, 6));
            Assert.StartsWith("0d 0h 0m", window.Cell(2, 6));
        }

        [Fact]
        public void SetPoolWritesTheCheckedPoolsWithEachKindsWorkerSuffix()
        {
            Ui.Run(() =>
            {
                Form.textBox_pool1.Text = "stratum+tcp://one.test:1";
                Form.textBox_worker1.Text = "wa";
                Form.radioButton_ip1.Checked = true;
                Form.textBox_pool2.Text = "stratum+tcp://two.test:2";
                Form.textBox_worker2.Text = "wb";
                Form.radioButton_clear2.Checked = true;
                Form.checkBox_pool3.Checked = false;
                Form.checkBox_Model.Checked = true;
                Form.radioButton_sleep.Checked = true;
            });
            window.Run(Form.button_set_select, Form.label_SetPool, 0, 1, 2);
            // An unchecked pool is sent empty to an AntMiner and kept on the others.
            Assert.Equal(new[] { "stratum+tcp://one.test:1 wa.127x0x4x2", "stratum+tcp://two.test:2 wb", " " }, Pools("127.0.4.2"));
            Assert.Equal(new[] { "stratum+tcp://one.test:1 wa.127_0_4_003", "stratum+tcp://two.test:2 wb" }, Pools("127.0.4.3"));
            Assert.Equal(new[] { "stratum+tcp://one.test:1 wa.127x0x4x4", "stratum+tcp://two.test:2 wb", "stratum+tcp://btc.test:1314 w1.127x0x0x4" }, Pools("127.0.4.4"));
            Assert.Equal("1", (string)Stub.State("127.0.4.2")["work_mode"]);

            window.ScanSelected(0, 1, 2);
            Assert.Equal("wa.127x0x4x2", window.Cell(0, 23));
            Assert.Equal("Sleep睡眠模式 ", window.Cell(0, 3));
            Assert.Equal("wa.127_0_4_003", window.Cell(1, 23));
            Assert.Equal("wb", window.Cell(2, 25));

            // 填充选中矿池: the selected row's pools and workers, suffix cut, back into the boxes.
            window.Select(1);
            Ui.Run(() => { Form.textBox_worker1.Text = ""; Form.textBox_pool2.Text = "x"; });
            Ui.Click(Form.button_fillUp);
            Ui.Run(() =>
            {
                Assert.Equal(new[] { "stratum+tcp://one.test:1", "wa", "stratum+tcp://two.test:2", "wb", "", "" },
                    new[] { Form.textBox_pool1.Text, Form.textBox_worker1.Text, Form.textBox_pool2.Text, Form.textBox_worker2.Text, Form.textBox_pool3.Text, Form.textBox_worker3.Text });
            });
        }

        [Fact]
        public void AntMinerModeMappingOfSetPoolAndOfTheModeOnlyChange()
        {
            Ui.Run(() =>
            {
                Form.checkBox_pool1.Checked = true;
                Form.textBox_pool1.Text = "stratum+tcp://three.test:3";
                Form.textBox_worker1.Text = "wc";
                Form.radioButton_nochange1.Checked = true;
                Form.checkBox_pool2.Checked = false;
                Form.checkBox_pool3.Checked = false;
                Form.checkBox_Model.Checked = true;
                Form.radioButton_digonghao.Checked = true;
            });
            window.Run(Form.button_set_select, Form.label_SetPool, 0);
            JObject ant = Stub.State("127.0.4.2");
            Assert.Equal("3", (string)ant["work_mode"]);
            Assert.Equal("wc.127x0x4x2", (string)ant["pools"][0]["user"]);

            // 改蚂蚁模式 changes the mode only; 超频 takes the level from the combo box.
            Ui.Run(() =>
            {
                Form.radioButton_chaoping.Checked = true;
                Form.comboBox_chaoPing.Text = "21.5";
            });
            window.Run(Form.button_changeModels, Form.label_AntChangeModelState, 0);
            ant = Stub.State("127.0.4.2");
            Assert.Equal("4", (string)ant["work_mode"]);
            Assert.Equal("21.5", (string)ant["freq_level"]);
            Assert.Equal("wc.127x0x4x2", (string)ant["pools"][0]["user"]);
        }

        [Fact]
        public void GoldShellModeAndAlgorithm()
        {
            Ui.Run(() => Form.radioButton_LowModel.Checked = true);
            window.Run(Form.button_changeGoldModel, Form.label_GoldChangeModelState, 1);
            Assert.Equal(2, (int)Stub.State("127.0.4.3")["select"]);

            Ui.Run(() => Form.radioButton_HNS.Checked = true);
            window.Select(1);
            Ui.Click(Form.button_changeGoldHash);
            Ui.WaitUntil(() => (int)Stub.State("127.0.4.3")["algo_select"] == 2, 20);
            window.ScanSelected(1);
            Assert.Equal("HNS：节能模式", window.Cell(1, 3));

            // 其他: the typed coin picks the algorithm whose name holds it.
            Ui.Run(() => { Form.radioButton_other.Checked = true; Form.textBox_coinORhash.Text = "CKB"; });
            window.Select(1);
            Ui.Click(Form.button_changeGoldHash);
            Ui.WaitUntil(() => (int)Stub.State("127.0.4.3")["algo_select"] == 5, 20);
        }

        [Fact]
        public void LightsGoOnAndOff()
        {
            Ui.Run(() => Form.radioButton_BlinkLiang.Checked = true);
            window.Run(Form.button_blinkLiang, Form.label_BlinkState, false, 0, 1);
            window.ScanSelected(0, 1);
            Assert.Equal(new[] { "亮灯○", "亮灯○" }, new[] { window.Cell(0, 43), window.Cell(1, 43) });

            Ui.Run(() => Form.radioButton_BlinkMie.Checked = true);
            window.Run(Form.button_blinkLiang, Form.label_BlinkState, false, 0, 1);
            window.ScanSelected(0, 1);
            Assert.Equal(new[] { "灭灯●", "灭灯●" }, new[] { window.Cell(0, 43), window.Cell(1, 43) });

            // The selection is cleared as the run marks its first job, before it queues the next:
            // the run still does all three and ends.
            window.Select(0, 1, 2);
            DataGridViewCellEventHandler clear = null;
            clear = (s, e) =>
            {
                if (e.ColumnIndex == 1 && Convert.ToString(Form.dataGridView1.Rows[e.RowIndex].Cells[1].Value) == "正在配置")
                {
                    Form.dataGridView1.CellValueChanged -= clear;
                    Form.dataGridView1.ClearSelection();
                }
            };
            Ui.Run(() =>
            {
                Form.label_BlinkState.Text = "";
                Form.dataGridView1.CellValueChanged += clear;
                Form.button_blinkLiang.PerformClick();
            });
            Ui.WaitUntil(() => Form.label_BlinkState.Text == "3/3" && Form.button_scan.Enabled, 30, () => Form.label_BlinkState.Text);
        }
    }
}
