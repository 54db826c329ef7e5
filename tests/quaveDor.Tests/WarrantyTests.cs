using System;
using Xunit;

namespace quaveDor.Tests
{
    public class WarrantyTests
    {
        [Fact]
        public void EachSerialGetsItsDaysLeftAndEndDate()
        {
            using (Window window = new Window())
            {
                Form1 form = window.Form;
                Ui.Run(() => form.textBox1.Text = "SNWARRANTY1\r\nSNWARRANTY2\r\n\r\nSNPAST");
                Ui.Click(form.button_selcet_zhibao);
                Ui.WaitUntil(() => form.dataGridView1.Rows.Count == 4 && Convert.ToString(form.dataGridView1.Rows[3].Cells[2].Value) != ""
                    && Convert.ToString(form.dataGridView1.Rows[1].Cells[2].Value) != "" && Convert.ToString(form.dataGridView1.Rows[0].Cells[2].Value) != "", 30);
                Assert.Equal(new[] { "SN码", "过保剩余天数", "过保日期" }, Ui.Run(() => new[] { form.ip.HeaderText, form.state.HeaderText, form.model.HeaderText }));
                Assert.Equal((new DateTime(2030, 1, 1) - DateTime.Today).Days.ToString(), window.Cell(0, 1));
                Assert.Equal("2030-01-01", window.Cell(0, 2));
                Assert.Equal("2031-06-30", window.Cell(1, 2));
                // A blank line keeps its row and starts no lookup.
                Assert.Equal(new[] { "", "", "" }, new[] { window.Cell(2, 0), window.Cell(2, 1), window.Cell(2, 2) });
                Assert.Equal(new[] { "SNPAST", "0", "已过保" }, new[] { window.Cell(3, 0), window.Cell(3, 1), window.Cell(3, 2) });
                // The same service under a name that its certificate does not carry is refused.
                Assert.DoesNotContain("warranty", form.Post("https://localhost/api/warranty/getWarranty?serialNumber=SNPAST", ""));

                window.Build("127.0.0.2");
                Assert.Equal(new[] { "ip", "状态/nonces", "型号" }, Ui.Run(() => new[] { form.ip.HeaderText, form.state.HeaderText, form.model.HeaderText }));
            }
        }
    }
}
