/*
 * Event handlers for the main form act on grid rows whose column 0 holds a device ip. Work runs
 * off the UI thread: algorithm changes and light (blink) commands go to thread-pool jobs through
 * the GoldShell and Ant_S9 classes, and the grid rebuild runs on its own background thread. Each
 * job gets a ThreadEntry holding its ip, the batch size and the grid row it reports to. The blink
 * batch shares the BlinkTotalnum and CurrBlinknum counters with its jobs to limit how many run at
 * once and to know when all have finished. Other handlers export the grid as tab-separated GBK
 * text, toggle controls, and stop the web server when the form closes.
 */
using MySqlConnector;
using autoRouteLogin;
using quaveDor.Communicator;
using Newtonsoft.Json.Linq;
using OpenQA.Selenium;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Forms.Button;
using Cursor = System.Windows.Forms.Cursor;
using DataGridView = System.Windows.Forms.DataGridView;
using Timer = System.Windows.Forms.Timer;

namespace quaveDor
{
    public partial class Form1 : Form
    {
        //币种或算法切换按钮
        private void button_changeGoldHash_Click(object sender, EventArgs e)
        {
            // The count shown is the number of selected cells, not rows, and the loop queues one
            // job per selected cell, so selecting two cells of one row sends the change to that ip
            // twice.
            if (MessageBox.Show("【" + dataGridView1.SelectedCells.Count.ToString() + "台】请检查好要改的币种算法，如果选的是【其他】，则请尽量填写算法，如果不知道算法怎么填可以去机器后台网页上看，否则可以尝试填写大写的币种\n" +
                "确定修改吗？", "确定配置", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                for (var i = 0; i < dataGridView1.SelectedCells.Count; i++)
                {
                    var val = dataGridView1.SelectedCells[i].EditedFormattedValue.ToString();
                    var rowIndex = dataGridView1.SelectedCells[i].RowIndex;
                    // Column 0 holds the ip that Build wrote, so any selected cell of a row maps
                    // to that row's device.
                    var ip = dataGridView1.Rows[rowIndex].Cells[0].Value.ToString();
                    // ThreadEntry carries the job index, ip, batch size and grid row to the pool
                    // thread, which has no other view of the selection.
                    var entry = new ThreadEntry(i, ip, dataGridView1.SelectedCells.Count, rowIndex);
                    ThreadPool.SetMaxThreads(150, 150);
                    // A minimum of 70 threads lets that many jobs start at once instead of waiting
                    // for the pool to add threads gradually.
                    ThreadPool.SetMinThreads(70, 70);
                    ThreadPool.QueueUserWorkItem(startSetGoldHash, entry);
                    // The row shows "已配置" once the job is queued, before the miner replies; the
                    // changeAlgo result is not written back to the grid.
                    SetdataGridViewRow(rowIndex, 1, "已配置");
                }
            }
        }
        public void startSetGoldHash(object a)
        {
            // Every exception is swallowed here, so a failed change never reaches the pool thread,
            // where an unhandled exception would end the process.
            var entry = a as ThreadEntry; try
            {
                startSetGoldShellHash(entry);

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Reads checkBox_hashModel and the radio buttons at the moment the job runs, not when it
        /// was queued. When the checkbox is unchecked, the job sends nothing. Example: with it
        /// checked and radioButton_ERG selected, the call is changeAlgo(ip, "autolykos2").
        /// </summary>
        public void startSetGoldShellHash(object a)
        {
            var entry = a as ThreadEntry;
            string ip = entry.ip;
            int rowIndex = entry.rowIndex;
            try
            {
                GoldShell goldShell = new GoldShell();
                if (checkBox_hashModel.CheckState == CheckState.Checked)
                {
                    // If no radio button is checked, algo keeps its initial value and is still
                    // passed to changeAlgo.
                    var algo = "";
                    if (radioButton_SC.Checked)
                    {
                        algo = "blake2b(SC)";
                    }
                    else if (radioButton_HNS.Checked)
                    {
                        algo = "blake2bsha3(HNS)";
                    }
                    else if (radioButton_ERG.Checked)
                    {
                        algo = "autolykos2";
                    }
                    else if (radioButton_other.Checked)
                    {
                        // Surrounding spaces are trimmed, so "  ABC " is sent as "ABC".
                        algo = textBox_coinORhash.Text.Trim();
                    }

                    goldShell.changeAlgo(ip, algo);
                }


            }
            catch { }
        }

        private void radioButton_other_CheckedChanged(object sender, EventArgs e)
        {
            // Hiding the box keeps its text, but startSetGoldShellHash reads that text only while
            // radioButton_other is checked.
            if (radioButton_other.Checked)
            {
                textBox_coinORhash.Visible = true;
            }
            else
            {
                textBox_coinORhash.Visible = false;
            }
        }

        //重构 清空列表
        private void button_build_Click(object sender, EventArgs e)
        {
            // Saves the settings before the grid and counters are cleared.
            new SettingsClass().saveTheConfig();//保存配置到文件。

            dataGridView1.Rows.Clear();
            label_banNum.Text = "0";
            label_minerNum.Text = "0";
            // Zeroes every tally so that the next scan counts only the rebuilt rows.
            banCount = 0;
            minerCount = 0;
            tempHighCount = 0;
            powerCount = 0;
            fanCount = 0;
            ScanTotalnum = 0;
            UpdateTotalnum = 0;
            zhengchang = 0;
            pingbutong = 0;
            dataGridView1.Columns["ip"].HeaderText = "ip";
            dataGridView1.Columns["state"].HeaderText = "状态/nonces";
            dataGridView1.Columns["model"].HeaderText = "型号";
            // Runs as a background thread so the form stays responsive while the list is built and
            // does not keep the process alive on exit.
            Thread myThread = new Thread(Build);
            myThread.IsBackground = true;
            myThread.Start();
        }


        public void Build()
        {
            List<string> iplist1 = GetAllipList();
            // The second list is derived from the first, and only the second list is shown; its
            // order sets the row order.
            List<string> iplist2 = GetipList(iplist1);

            var total = iplist2.Count;
            AdddataGridViewRow(total);
            // Row i receives iplist2[i]; this relies on AdddataGridViewRow(total) having created
            // rows 0 to total-1 just before.
            for (int i = 0; i < iplist2.Count; i++)
            {
                string ip = iplist2[i];
                SetdataGridViewRow(i, 0, ip);
            }

            // Resets the progress bar to 0 and labels it with the row count, for example "总台数：12"
            // for twelve ips.
            Scan_SetprogressBarValue(0, "总台数：" + total.ToString());//设置进度条

        }


        private void button_select_Click(object sender, EventArgs e)
        {
            // The dialog is disposed after use; if it is cancelled, textBox_gujianPath keeps its
            // previous path.
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "选择文件";
                dialog.Filter = "所有文件 (*.*)|*.*";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    textBox_gujianPath.Text = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// This handler and the ones after it up to the blink button have empty bodies and do
        /// nothing when raised.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {

        }

        private void textBox_Update_TextChanged(object sender, EventArgs e)
        {

        }

        private void panel3_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void textBox_password1_TextChanged(object sender, EventArgs e)
        {

        }

        private void label9_Click(object sender, EventArgs e)
        {

        }

        private void label8_Click(object sender, EventArgs e)
        {

        }

        private void label7_Click(object sender, EventArgs e)
        {

        }

        private void textBox_password3_TextChanged(object sender, EventArgs e)
        {

        }

        private void textBox_password2_TextChanged(object sender, EventArgs e)
        {

        }

        private void label12_Click(object sender, EventArgs e)
        {

        }

        private void label11_Click(object sender, EventArgs e)
        {

        }

        private void label10_Click(object sender, EventArgs e)
        {

        }

        private void textBox_worker1_TextChanged(object sender, EventArgs e)
        {

        }

        private void textBox_worker2_TextChanged(object sender, EventArgs e)
        {

        }

        private void textBox_worker3_TextChanged(object sender, EventArgs e)
        {

        }

        private void label6_Click(object sender, EventArgs e)
        {

        }

        private void label5_Click(object sender, EventArgs e)
        {

        }

        private void label4_Click(object sender, EventArgs e)
        {

        }

        private void textBox_pool3_TextChanged(object sender, EventArgs e)
        {

        }

        private void textBox_pool2_TextChanged(object sender, EventArgs e)
        {

        }

        //开始亮灯和灭灯
        private void button_blinkLiang_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("【" + dataGridView1.SelectedCells.Count.ToString() + "台】亮灯或者灭灯\n确定修改吗？", "确定配置", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // A separate thread is needed because SetBlink_Selected spins until every job
                // finishes, which would freeze the UI thread.
                Thread blinkThread = new Thread(SetBlink_Selected);
                blinkThread.IsBackground = true;
                blinkThread.Start();

            }
        }

        //亮灯灭灯 选中的
        public void SetBlink_Selected()
        {
            // Both counters must be zero before jobs are queued, since the wait loops below
            // compare them against fixed targets.
            BlinkTotalnum = 0;
            CurrBlinknum = 0;
            // Turning off the buttons and column sorting keeps rows in place, so the row index
            // stored in each ThreadEntry still points to the same ip when its job writes back.
            SetButton_Scan_Enable(0, "禁用"); //禁用操作按钮
            SetdataGridViewColumnSort("禁用排序");//禁用状态排序
            // The selection as the run starts: a change made while it queues its jobs does not
            // change them.
            DataGridViewSelectedCellCollection selectedCells = dataGridView1.SelectedCells;
            // sz is both the batch size given to each job and the target of the final wait.
            int sz = selectedCells.Count;
            Blink_SetprogressBar(sz, "");//设置进度条
            for (var i = 0; i < selectedCells.Count; i++)
            {
                var val = selectedCells[i].EditedFormattedValue.ToString();
                var rowIndex = selectedCells[i].RowIndex;
                var ip = dataGridView1.Rows[rowIndex].Cells[0].Value.ToString();
                var entry = new ThreadEntry(i, ip, sz, rowIndex);
                ThreadPool.SetMaxThreads(300, 300);
                ThreadPool.SetMinThreads(70, 70);
                ThreadPool.QueueUserWorkItem(startBlink, entry);
                SetdataGridViewRow(rowIndex, 1, "正在配置");
                Interlocked.Increment(ref CurrBlinknum);
                // Holds the loop here while more than 250 blink jobs are still running, so at most
                // about 251 are in flight at once; each startBlink decrements CurrBlinknum when it
                // finishes.
                while (Volatile.Read(ref CurrBlinknum) > 250)
                {
                }

            }

            // Waits until every queued job has counted itself into BlinkTotalnum. startBlink
            // catches failures from both device calls, so it reaches the count even when a miner
            // does not answer.
            while (Volatile.Read(ref BlinkTotalnum) != sz)
            {
            }

            //启用禁用设置按钮
            SetButton_Scan_Enable(0, "启用");
            SetdataGridViewColumnSort("启用排序");//启用状态排序
        }

        public void startBlink(object a)
        {
            var entry = a as ThreadEntry;
            int iplength = entry.iplength;
            var rowIndex = entry.rowIndex;
            var ip = entry.ip;

            // The initial value is always replaced: the command string becomes "True" when
            // radioButton_BlinkLiang is checked and "False" otherwise.
            string blinkOn = "灭灯";
            if (radioButton_BlinkLiang.Checked)
            {
                blinkOn = "True";
            }
            else
            {
                blinkOn = "False";
            }

            try
            {

                // Each ip gets both device calls, each in its own try block, so a failure of the
                // first does not skip the second, and neither stops the counting below.
                new Ant_S9().SetAntBlink(ip, blinkOn);

            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            try
            {
                new GoldShell().SetGoldShellBlink(ip, blinkOn);

            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }


            try
            {
                // Counts this job as finished, but never past iplength; SetBlink_Selected stops
                // waiting once the count equals the selection size. Decrementing CurrBlinknum
                // frees a slot in the limit of about 250 running jobs.
                if (BlinkTotalnum < iplength)
                {
                    Interlocked.Increment(ref BlinkTotalnum);
                }
                Interlocked.Decrement(ref CurrBlinknum);
            }
            catch { }


            try
            {
                SetdataGridViewRow(rowIndex, 1, "已配置");
                // The bar text is the running count over the batch size; for example, the third
                // finished job of ten shows "3/10".
                Blink_SetprogressBarValue(BlinkTotalnum, BlinkTotalnum.ToString() + "/" + iplength.ToString());//进度条
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);

            }
        }

        //导出表格
        private void button_exportExcel_Click(object sender, EventArgs e)
        {
            //设置文件名及缺省扩展名
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            // The content is tab-separated text, not a binary workbook; the .xls name only lets a
            // spreadsheet program open it. GBK encoding keeps the Chinese headers readable there.
            saveFileDialog1.Filter = "Execl files (*.xls)|*.xls";
            saveFileDialog1.FilterIndex = 0;
            saveFileDialog1.RestoreDirectory = true;
            saveFileDialog1.CreatePrompt = true;
            saveFileDialog1.Title = "Export Excel File";
            saveFileDialog1.ShowDialog();
            //新建文件
            if (saveFileDialog1.FileName == "") return;
            Stream myStream;
            myStream = saveFileDialog1.OpenFile();
            StreamWriter sw = new StreamWriter(myStream, Encoding.GetEncoding("GBK"));
            string str = "";
            try
            {
                //写标题
                for (int i = 0; i < dataGridView1.ColumnCount; i++)
                {
                    if (i > 0)
                    {
                        str += "\t";
                    }
                    // Header cells are joined by tabs; for example, headers ip and 型号 give the
                    // line "ip\t型号".
                    str += dataGridView1.Columns[i].HeaderText;
                }
                sw.WriteLine(str);
                //写内容
                for (int j = 0; j < dataGridView1.Rows.Count; j++)
                {
                    string tempStr = "";
                    for (int k = 0; k < dataGridView1.Columns.Count; k++)
                    {
                        if (k > 0)
                        {
                            tempStr += "\t";
                        }
                        try
                        {
                            // A null cell adds nothing between its tabs, so the values after it
                            // stay in their columns.
                            if (dataGridView1.Rows[j].Cells[k].Value != null)
                            {
                                tempStr += dataGridView1.Rows[j].Cells[k].Value.ToString();
                            }
                        }
                        catch (Exception ws)
                        {
                            Console.WriteLine(ws.Message);
                        }

                    }
                    sw.WriteLine(tempStr);
                }
                sw.Close();
                myStream.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                sw.Close();
                myStream.Close();
            }
        }

        private void comboBox_chaoPing_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only logs the chosen item; the choice is not stored here.
            var str1 = comboBox_chaoPing.SelectedItem.ToString();
            Console.WriteLine(str1);
        }

        private void radioButton_chaoping_CheckedChanged(object sender, EventArgs e)
        {
            // The combo box can be used only while its radio button is selected.
            if (radioButton_chaoping.Checked)
            {
                comboBox_chaoPing.Enabled = true;
            }
            else
            {
                comboBox_chaoPing.Enabled = false;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            //调用基类的OnFormClosing方法
            base.OnFormClosing(e);

            //在窗体关闭时调用webServer.Stop()方法
            try
            {
                // webServer can be null if the server was never created, and a failure while
                // stopping it is only logged so that closing goes ahead. A cancelled close keeps
                // the window and its server.
                if (webServer != null && !e.Cancel)
                {
                    webServer.Stop();
                }
                Console.WriteLine("在窗体关闭时调用webServer.Stop()方法停止了HTTP服务器");
            }
            catch (Exception ex)
            {
                Console.WriteLine("在窗体关闭时停止HTTP服务器出错: " + ex.Message);
            }
        }

        private void button_webServer_Click(object sender, EventArgs e)
        {
            webServer.gotoWeb();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer-created components before the base Form disposes its own
            // resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
