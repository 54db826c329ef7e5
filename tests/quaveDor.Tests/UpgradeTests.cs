using System;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using Xunit;

namespace quaveDor.Tests
{
    public class UpgradeTests
    {
        private static void Upgrade(string fileName, bool keepSettings, string ip1, string ip2, string done)
        {
            string path = Path.Combine(Path.GetTempPath(), fileName);
            byte[] firmware = new byte[200000];
            new Random(7).NextBytes(firmware);
            File.WriteAllBytes(path, firmware);
            using (Window window = new Window())
            {
                window.Build(ip1 + "\r\n" + ip2);
                Ui.Run(() =>
                {
                    window.Form.textBox_gujianPath.Text = path;
                    window.Form.textBox_Update.Text = "2";
                    window.Form.checkBox_baoliupeizhi.Checked = keepSettings;
                });
                window.Run(window.Form.button_update, window.Form.label_updateState, false, 0, 1);
                Assert.Equal(new[] { done, done }, new[] { window.Status(0), window.Status(1) });
                string sha256 = BitConverter.ToString(SHA256.Create().ComputeHash(firmware)).Replace("-", "").ToLower();
                foreach (string ip in new[] { ip1, ip2 })
                {
                    JToken upgrade = Stub.State(ip)["upgrade"];
                    Assert.Equal(fileName, (string)upgrade["name"]);
                    Assert.Equal(sha256, (string)upgrade["sha256"]);
                    Assert.Equal(keepSettings ? "1" : "0", (string)upgrade["keep_settings"]);
                }
                window.ScanSelected(0, 1);
                Assert.Equal(Path.GetFileNameWithoutExtension(fileName), window.Cell(0, 28));
                Assert.Equal("升级", Ui.Run(() => window.Form.button_update.Text));
            }
        }

        [Fact]
        public void MergeFirmwareGoesThroughTheBrowserPage()
        {
            Upgrade("S19-merge-20250619.bin", false, "127.0.5.2", "127.0.5.3", "升级完成!merge固件");
        }

        [Fact]
        public void OtherFirmwareIsUploaded()
        {
            Upgrade("S19-XP-AML-release-20250619.bmu", true, "127.0.5.4", "127.0.5.5", "升级完成!");
        }
    }
}
