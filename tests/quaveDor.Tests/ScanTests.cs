using System.Linq;
using Xunit;

namespace quaveDor.Tests
{
    public class ScanTests
    {
        private static void AssertCells(Window window, int row, params object[] cellsAndValues)
        {
            for (int i = 0; i < cellsAndValues.Length; i += 2)
            {
                Assert.Equal(cellsAndValues[i + 1], window.Cell(row, (int)cellsAndValues[i]));
            }
        }

        [Fact]
        public void ScanFillsEachKindsRowAndTheCounters()
        {
            using (Window window = new Window())
            {
                window.Build("127.0.0.2\r\n127.0.0.3\r\n127.0.0.4\r\n127.0.0.5");
                window.Run(window.Form.button_scan, window.Form.label_Scan, 0, 1, 2, 3);
                AssertCells(window, 0, 1, "正常", 2, "95GH/s:Antminer S19", 3, "Normal正常模式 ", 4, "95.1", 7, "", 8, "76", 11, "675/31.7",
                    14, "64", 15, "63-62-64", 18, "6000", 22, "stratum+tcp://pool.test:3333", 23, "w1.127x0x0x2", 28, "2021.06.10",
                    31, "02:00:00:00:00:01", 32, "DHCP", 33, "255.0.0.0", 36, "CHAINSN0", 42, "SN127002", 43, "灭灯●", 44, "支持", 45, "已开启");
                Assert.StartsWith("1天1时", window.Cell(0, 6));
                // 127.0.0.3 has four boards: 530 + 531 + 532 + 100.
                AssertCells(window, 1, 1, "正常", 2, "KD-BOX", 3, "KDA：平衡模式", 4, "1693", 7, "", 11, "530", 14, "66.0", 18, "3000", 19, "3100",
                    22, "stratum+tcp://kda.test:5400", 23, "w1.127_0_0_003", 28, "2.2.1", 31, "E8:DB:84:00:00:03", 32, "Static", 43, "灭灯●");
                AssertCells(window, 2, 1, "正常", 2, "M20S", 4, "68012345.67", 7, "110-530", 8, "111", 11, "618", 14, "72.5", 18, "5280",
                    22, "stratum+tcp://btc.test:1314", 23, "w1.127x0x0x4", 28, "20200917.22.REL", 31, "C4:11:04:00:00:04");
                // No miner: no readings, and the status that the probes' rules leave (a pingable
                // address that answers no probe gets none).
                Assert.All(Enumerable.Range(1, 45), c => Assert.Equal("", window.Cell(3, c)));
                // The GoldShell answer has no chip counts, which counts as three dropped boards.
                Ui.Run(() =>
                {
                    Form1 f = window.Form;
                    Assert.Equal(new[] { 3, 1, 0, 0, 0, 3, 0 }, new[] { f.banCount, f.minerCount, f.tempHighCount, f.powerCount, f.fanCount, f.zhengchang, f.pingbutong });
                    Assert.True(f.button_scan.Enabled);
                });
            }
        }

        [Fact]
        public void ScanSelectedClearsAndFillsOnlyTheSelectedRows()
        {
            using (Window window = new Window())
            {
                window.Build("127.0.0.2\r\n127.0.0.4\r\n127.0.0.3");
                Ui.Run(() =>
                {
                    window.Form.dataGridView1.Rows[0].Cells[30].Value = "stale";
                    window.Form.dataGridView1.Rows[2].Cells[2].Value = "stale";
                });
                window.ScanSelected(0, 1);
                AssertCells(window, 0, 1, "正常", 2, "95GH/s:Antminer S19", 30, "");
                AssertCells(window, 1, 1, "正常", 2, "M20S", 7, "110-530");
                AssertCells(window, 2, 1, "", 2, "stale");
                Assert.Equal("2/2", Ui.Run(() => window.Form.label_ScanSelected.Text));
            }
        }

        [Fact]
        public void AntMinerFaultNotesFollowTheLogStatsAndSummary()
        {
            string[] expected =
            {
                "INIT Chain 0[60,70,76]",
                "网络丢失,高温,未知错误",
                "N:3(算力板)",
                "Z:7 odd",
                "温度低于35，无法启动，ERROR_POWER_LOST(电源关闭)",
                "ERROR_POWER_LOST(电源)",
                "(风扇24 状态异常)",
                "算力最低Chain 1(芯片异常),(算力异常)Rate is lower",
                "掉板Chain 0(算力异常)Rate is lower",
                "",
            };
            using (Window window = new Window())
            {
                window.Build(string.Join("\r\n", Enumerable.Range(2, 10).Select(i => "127.0.1." + i)));
                window.Run(window.Form.button_scan, window.Form.label_Scan, Enumerable.Range(0, 10).ToArray());
                Assert.Equal(expected, Enumerable.Range(0, 10).Select(r => window.Cell(r, 7)));
                // Stats without an ideal rate still fill the row.
                AssertCells(window, 9, 2, "GH/s:Antminer S19", 18, "6000", 14, "64");
            }
        }

        [Fact]
        public void GoldShellStatusCodesGiveTheirFaults()
        {
            using (Window window = new Window())
            {
                window.Build(string.Join("\r\n", Enumerable.Range(2, 5).Select(i => "127.0.2." + i)));
                window.Run(window.Form.button_scan, window.Form.label_Scan, 0, 1, 2, 3, 4);
                Assert.Equal(new[] { "外网连接失败", "风扇2", "板坏2", "板坏3", "高温" }, Enumerable.Range(0, 5).Select(r => window.Cell(r, 7)));
            }
        }
    }
}
