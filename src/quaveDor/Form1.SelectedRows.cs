/*
 * Runs batch jobs over the IPs in the selected grid cells (restart, rescan and firmware update),
 * looks up warranties by serial number, and turns checked-list and text-box lines into an IP list.
 * Each batch runs on a background thread. It zeroes its counters, then queues one thread-pool item
 * per selected cell with a ThreadEntry holding the IP and row index. While too many items are in
 * flight, it spins. Workers write results into the grid by row index and move the shared counters
 * with Interlocked. The batch spins until its finished counter equals the selection count, then
 * calls the scan-button and column-sort helpers with 启用.
 */
using autoRouteLogin;
using quaveDor.Communicator;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;

namespace quaveDor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// 字符串里，同一个字符出现几次，及所在位置
        /// </summary>
        /// <param name="str"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public string getIndex(string str, string value)
        {
            // Collects the 1-based start of each non-overlapping match of value in str after all
            // spaces are removed, joined by commas; an empty stripped string gives "空" and no
            // match gives "正常". Example: str "a b a", value "a" strips to "aba", matches at 0 and
            // 2, result "1,3".
            string index = "";
            // An empty value is rejected first: IndexOf with an empty string matches at the same
            // position again and again, so the loop would not advance.
            if (String.IsNullOrEmpty(value))
            {
                throw new ArgumentException("the string to find may not be empty", "value");
            }

            List<int> indexOf = new List<int>();
            // Spaces are removed before searching, so reported positions count only non-space
            // characters.
            str = str.Replace(" ", "").Trim();

            for (int c = str.IndexOf(value); c > -1; c = str.IndexOf(value, c))
            {
                indexOf.Add(c + 1);
                // Skipping past the whole match keeps matches from overlapping: "aaaa" with "aa"
                // finds 0, moves to 2, finds 2, moves to 4 and stops, giving "1,3".
                c += (value.Length);
                // Once the search start reaches the end of the string nothing more can match, so
                // the loop stops.
                if (c >= str.Length)
                {
                    break;
                }
            }
            foreach (int k in indexOf)
            {
                if (index.Equals(""))
                {
                    index += k.ToString();
                }
                else
                {
                    index += "," + k.ToString();
                }
            }
            // The empty-string result takes precedence over the no-match result.
            if (str.Equals("") || str == null)
            {
                index = "空";
            }
            else if (index.Equals(""))
            {
                index = "正常";
            }
            return index;
        }
        /// <summary>
        /// 秒转时间
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        public string secondToTime(long second)
        {

            // Splits seconds into days, hours, minutes and seconds by integer division and
            // remainder. Example: 90061 gives 1 day with 3661 left, then 1 hour, 1 minute and 1
            // second.
            long day = second / (24 * 60 * 60); //以天为单位取整
            second = second % (24 * 60 * 60); //天数的余数就是不够一天的小时数

            long hour = second / (60 * 60); //以小时为单位取整
            second = second % (60 * 60); //小时数的余数就是不够一小时的分钟数

            long minute = second / 60; //以分钟为单位取整
            second = second % 60; //分钟数的余数就是不够一分的秒数
            // The day part is shown only when there is at least one whole day; hours are then at
            // most 23, so 90061 prints "1天1时1分1秒" and 3661 prints "1时1分1秒".
            if (0 < day)
            {
                return day.ToString() + "天" + hour.ToString() + "时" + minute.ToString() + "分" + second.ToString() + "秒";
            }
            return hour.ToString() + "时" + minute.ToString() + "分" + second.ToString() + "秒";
        }
        /**
         * 手动添加矿机Menu
         */
        private void button_add_Click(object sender, EventArgs e)
        {
            // Only one Form3 is open at a time; closing it clears form3, so the button opens it
            // again.
            if (form3 == null)
            {
                form3 = new Form3();
                form3.Show();
            }
            return;

        }

        private bool pingIp(string ip)
        {
            // Sends one ICMP echo with a 4000 ms timeout. Only a Success reply gives true. Any
            // other status gives false, and so does an exception from Send (for example an
            // unresolvable host name), which is printed.
            bool pingable = false;

            Ping pinger = new Ping();

            try
            {
                PingReply reply = pinger.Send(ip, 4000);

                if (reply.Status == IPStatus.Success)
                {
                    pingable = true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                // Runs on every path, including the early return false.
                pinger.Dispose();
            }
            return pingable;
        }

        //查质保时间
        public void Query_zhibao(object o)
        {

            // The entry's i is used as the grid row and its ip field holds the serial number, as
            // button_selcet_zhibao_Click builds it.
            ThreadEntry threadEntry = o as ThreadEntry;
            int i = threadEntry.i;
            string serialNumber = threadEntry.ip;
            // The serial number is placed directly in the query string. A warranty value of "0"
            // means out of warranty; any other value also fills the end-date column.
            // A failed lookup or an answer without these fields is only logged: an exception
            // left on a pool thread would end the program.
            try
            {
                string result = Post("https://shop-repair.bitmain.com.cn/api/warranty/getWarranty?serialNumber=" + serialNumber, "");
                // The response is parsed into a dynamic object, so warranty and warrantyEndDate
                // are looked up by name at run time.
                dynamic definition = JsonConvert.DeserializeObject(result);
                string warranty = definition.warranty.ToString();
                SetdataGridViewRow(i, 1, warranty);
                if (warranty != "0")
                {
                    string warrantyEndDate = definition.warrantyEndDate.ToString();
                    SetdataGridViewRow(i, 2, warrantyEndDate);
                }
                else
                {
                    SetdataGridViewRow(i, 2, "已过保");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        //测试一下线程传值是否成功
        public void test()
        {
            // Queues one pool item with a fixed ThreadEntry; testThread prints the i and ip it
            // reads back on the pool thread.
            ThreadEntry threadEntry = new ThreadEntry(10086, "192.168.111.2", 1, 1);
            ThreadPool.QueueUserWorkItem(new WaitCallback(testThread), threadEntry);
        }
        //测试一下线程传值是否成功
        public void testThread(object a)
        {
            ThreadEntry threadEntry = a as ThreadEntry;
            Console.WriteLine(threadEntry.i);
            Console.WriteLine(threadEntry.ip);
        }

        //重新启动选中的IP
        private void button_RestartSelected_Click(object sender, EventArgs e)
        {
            // SelectedCells.Count counts cells, not rows: a row with several selected cells is
            // counted, and restarted, once per cell.
            if (MessageBox.Show("是否立即重启【" + dataGridView1.SelectedCells.Count + "台】选中的矿机？", "确定重启", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // Reboot_Selected spins until the batch finishes, so it runs on its own thread
                // rather than the UI thread; IsBackground lets the process exit while it runs.
                Thread myThread = new Thread(new ThreadStart(Reboot_Selected));
                myThread.IsBackground = true;
                myThread.Start();
            }
        }
        public void Reboot_Selected()
        {
            // Shared with minerRestart: RebootTotalnum counts finished restarts, CurrRebootnum
            // counts items queued but not yet finished.
            RebootTotalnum = 0;
            CurrRebootnum = 0;
            SetButton_Scan_Enable(0, "禁用");
            SetdataGridViewColumnSort("禁用排序");
            // Each selected cell becomes one work item for the IP in column 0 of its row; the
            // entry carries loop position, batch size and row index for writing back.
            DataGridViewSelectedCellCollection selectedCells = dataGridView1.SelectedCells;
            int length = selectedCells.Count;
            Reboot_SetprogressBar(length, "");
            for (int I = 0; I < selectedCells.Count; I++)
            {

                string s = selectedCells[I].EditedFormattedValue.ToString();
                int rowIndex = selectedCells[I].RowIndex;
                //先获取是哪一行的ip
                string ip = dataGridView1.Rows[rowIndex].Cells[0].Value.ToString();
                ThreadEntry threadEntry = new ThreadEntry(I, ip, length, rowIndex);
                // Pool limits are process-wide and set again on every pass; Restart sets the
                // maximum to 150 from inside the pool, so whichever call runs last is in force.
                ThreadPool.SetMaxThreads(1000, 1000);
                ThreadPool.SetMinThreads(70, 70);
                // Restart only queues minerRestart, so each restart takes two pool hops before a
                // device is contacted.
                ThreadPool.QueueUserWorkItem(new WaitCallback(Restart), threadEntry);
                SetdataGridViewRow(rowIndex, 1, "正在重启");

                // The item is counted after it is queued, then the loop spins until minerRestart
                // brings the count back to 250, so up to 251 can be outstanding.
                Interlocked.Increment(ref CurrRebootnum);
                while (CurrRebootnum > 250)
                {
                }
            }
            // Exits only when the finished count equals the selection size exactly; until then the
            // scan button and sorting helpers are not called again.
            while (RebootTotalnum != length)
            {
            }
            SetButton_Scan_Enable(0, "启用");
            SetdataGridViewColumnSort("启用排序");
        }
        //重启
        public void Restart(object a)
        {

            // Passes the same entry on to minerRestart as a new pool item after setting the pool
            // to 150 maximum and 70 minimum threads.
            ThreadEntry threadEntry = a as ThreadEntry;

            ThreadPool.SetMaxThreads(150, 150);
            ThreadPool.SetMinThreads(70, 70);
            ThreadPool.QueueUserWorkItem(new WaitCallback(minerRestart), threadEntry);

        }
        //重启
        public void minerRestart(object o)
        {
            ThreadEntry threadEntry = o as ThreadEntry;
            string ip = threadEntry.ip;
            int iplength = threadEntry.iplength;
            int rowIndex = threadEntry.rowIndex;
            // Tries each of the three device classes against the same IP in turn. Each call's
            // exception is discarded, so the next class is still tried and the counters below
            // still move.
            try
            {
                new Ant_S9().Restart(ip);
            }
            catch { }
            try
            {
                new GoldShell().Restart(ip);
            }
            catch { }
            try
            {
                new shenma().Restart(ip);
            }
            catch { }
            try
            {
                // RebootTotalnum is capped at the batch size from the entry, the number
                // Reboot_Selected waits for. Decrementing CurrRebootnum frees one slot in its
                // throttle loop.
                if (RebootTotalnum < iplength)
                {
                    Interlocked.Increment(ref RebootTotalnum);
                }
                Interlocked.Decrement(ref CurrRebootnum);
            }
            catch
            {
            }
            try
            {

                // The row is marked 已重启 whether or not any Restart call succeeded; the progress
                // text reads finished/total, e.g. "3/10".
                SetdataGridViewRow(rowIndex, 1, "已重启");
                Reboot_SetprogressBarValue(RebootTotalnum, RebootTotalnum.ToString()
                        + "/" + iplength.ToString());
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        //扫描选中的IP
        private void button_Scan_Selected_Click(object sender, EventArgs e)
        {
            // These counters are zeroed on the UI thread before Scan_Selected starts;
            // Scan_Selected then zeroes its own two batch counters.
            banCount = 0;
            minerCount = 0;
            tempHighCount = 0;
            powerCount = 0;
            fanCount = 0;
            ScanTotalnum = 0;
            zhengchang = 0;
            pingbutong = 0;
            Thread myThread = new Thread(new ThreadStart(Scan_Selected));
            myThread.IsBackground = true;
            myThread.Start();
        }
        public void Scan_Selected()
        {
            // ScanSelectedTotalnum is the finished count and CurrScanSelectednum the in-flight
            // count; ScanSelectedGetinfo must raise the first and lower the second once per entry,
            // or the spins below never end.
            ScanSelectedTotalnum = 0;
            CurrScanSelectednum = 0;
            SetButton_Scan_Enable(0, "禁用");
            SetdataGridViewColumnSort("禁用排序");
            DataGridViewSelectedCellCollection selectedCells = dataGridView1.SelectedCells;
            int length = selectedCells.Count;
            ScanSelected_SetprogressBar(length, "");
            for (int I = 0; I < length; I++)
            {

                string s = selectedCells[I].EditedFormattedValue.ToString();
                int rowIndex = selectedCells[I].RowIndex;
                //先获取是哪一行的ip
                string ip = dataGridView1.Rows[rowIndex].Cells[0].Value.ToString();
                ThreadEntry threadEntry = new ThreadEntry(I, ip, length, rowIndex);
                // Column 1 shows 正在扫描 and columns 2 to 35 are blanked, so no value from an earlier
                // scan stays on the row.
                SetdataGridViewRow(rowIndex, 1, "正在扫描");
                SetdataGridViewRow(rowIndex, 2, "");
                SetdataGridViewRow(rowIndex, 3, "");
                SetdataGridViewRow(rowIndex, 4, "");
                SetdataGridViewRow(rowIndex, 5, "");
                SetdataGridViewRow(rowIndex, 6, "");
                SetdataGridViewRow(rowIndex, 7, "");
                SetdataGridViewRow(rowIndex, 8, "");
                SetdataGridViewRow(rowIndex, 9, "");
                SetdataGridViewRow(rowIndex, 10, "");
                SetdataGridViewRow(rowIndex, 11, "");
                SetdataGridViewRow(rowIndex, 12, "");
                SetdataGridViewRow(rowIndex, 13, "");
                SetdataGridViewRow(rowIndex, 14, "");
                SetdataGridViewRow(rowIndex, 15, "");
                SetdataGridViewRow(rowIndex, 16, "");
                SetdataGridViewRow(rowIndex, 17, "");
                SetdataGridViewRow(rowIndex, 18, "");
                SetdataGridViewRow(rowIndex, 19, "");

                SetdataGridViewRow(rowIndex, 11, "");
                SetdataGridViewRow(rowIndex, 12, "");
                SetdataGridViewRow(rowIndex, 13, "");
                SetdataGridViewRow(rowIndex, 14, "");
                SetdataGridViewRow(rowIndex, 15, "");
                SetdataGridViewRow(rowIndex, 16, "");
                SetdataGridViewRow(rowIndex, 17, "");
                SetdataGridViewRow(rowIndex, 18, "");
                SetdataGridViewRow(rowIndex, 19, "");
                SetdataGridViewRow(rowIndex, 20, "");
                SetdataGridViewRow(rowIndex, 21, "");
                SetdataGridViewRow(rowIndex, 22, "");

                SetdataGridViewRow(rowIndex, 22, "");
                SetdataGridViewRow(rowIndex, 23, "");
                SetdataGridViewRow(rowIndex, 24, "");
                SetdataGridViewRow(rowIndex, 25, "");
                SetdataGridViewRow(rowIndex, 26, "");
                SetdataGridViewRow(rowIndex, 27, "");
                SetdataGridViewRow(rowIndex, 28, "");
                SetdataGridViewRow(rowIndex, 29, "");
                SetdataGridViewRow(rowIndex, 30, "");
                SetdataGridViewRow(rowIndex, 31, "");
                SetdataGridViewRow(rowIndex, 32, "");
                SetdataGridViewRow(rowIndex, 33, "");
                SetdataGridViewRow(rowIndex, 34, "");
                SetdataGridViewRow(rowIndex, 35, "");
                // Queued only once the row is cleared, so a quick answer is not wiped by the
                // clearing.
                ThreadPool.SetMaxThreads(1000, 1000);
                ThreadPool.SetMinThreads(70, 70);
                ThreadPool.QueueUserWorkItem(new WaitCallback(ScanSelectedGetinfo), threadEntry);
                Interlocked.Increment(ref CurrScanSelectednum);
                // Same throttle as the restart batch: after the 251st item is counted, the loop
                // waits until one scan finishes.
                while (CurrScanSelectednum > 250)
                {
                }
            }
            while (ScanSelectedTotalnum != length)
            {
            }
            SetButton_Scan_Enable(0, "启用");
            SetdataGridViewColumnSort("启用排序");
        }

        private void button_update_Click(object sender, EventArgs e)
        {
            try
            {
                // The update starts only when a firmware path is set; with an empty path the user
                // is offered a file dialog instead.
                string gujianPath = textBox_gujianPath.Text;
                if (!gujianPath.Equals(""))
                {
                    string fuzhi = textBox_Update.Text;
                    // An empty concurrency box is set to 20 before the prompt, so the caption and
                    // Update_Selected both read a number.
                    if (fuzhi == "")
                    {
                        textBox_Update.Text = "20";
                    }
                    if (MessageBox.Show("是否立即升级【" + dataGridView1.SelectedCells.Count + "台】选中的矿机？提示：配置较低的电脑，或者网络较差的环境，请减少同时升级台数，否则有可能升级失败！merge是用浏览器升级的，消耗内存大一些，可以减少一些台数。AML CV等其他固件消耗内存小，可以多加一些台数【如果遇到升级不了的机器，请重启机器后再尝试重新升级】", "确认升级：每次同时升级【" + textBox_Update.Text + "台】！", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        Thread myThread = new Thread(new ThreadStart(Update_Selected));
                        myThread.IsBackground = true;
                        myThread.Start();
                    }
                }
                else
                {
                    // Picking a file only fills the path box and does not start the update, so the
                    // button must be clicked again.
                    if (MessageBox.Show("请检查固件路径！", "提示信息", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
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
                    return;
                }
            }
            catch (Exception o)
            {
                // Any exception from the prompt or dialog is printed and the click does nothing
                // more.
                Console.WriteLine(o.Message);
            }
        }
        public void Update_Selected()
        {
            try
            {
                // UpdateTotalnum counts finished updates and CurrUpdatenum updates in flight;
                // startUpdate must raise the first and lower the second once per entry for the
                // loops below to end.
                UpdateTotalnum = 0;
                CurrUpdatenum = 0;
                string gujianPath = textBox_gujianPath.Text;
                if (button_update.Text == "升级中")
                {
                    SetButton_Update(1, "升级");
                }
                else if (button_update.Text == "升级")
                {
                    SetButton_Update(1, "升级中");
                }

                SetButton_Scan_Enable(0, "禁用");
                SetButton_Update(1, "升级中");
                SetdataGridViewColumnSort("禁用排序");
                DataGridViewSelectedCellCollection selectedCells = dataGridView1.SelectedCells;
                int length = selectedCells.Count;
                Update_SetprogressBar(length, "");
                // The progress bar starts at "0/total" before any item is queued.
                Update_SetprogressBarValue(UpdateTotalnum, UpdateTotalnum
                                        + "/" + length.ToString());
                for (int I = 0; I < length; I++)
                {
                    int rowIndex = selectedCells[I].RowIndex;
                    //先获取是哪一行的ip
                    string ip = dataGridView1.Rows[rowIndex].Cells[0].Value.ToString();
                    // Unlike the other batches, the entry also carries the firmware path, read
                    // once from textBox_gujianPath at the start of the run.
                    ThreadEntry threadEntry = new ThreadEntry(I, ip, length, rowIndex, gujianPath);
                    // Process-wide pool limits; the maximum is high, so the in-flight cap comes
                    // from textBox_Update.
                    ThreadPool.SetMaxThreads(20000, 20000);
                    ThreadPool.SetMinThreads(1, 1);
                    ThreadPool.QueueUserWorkItem(new WaitCallback(startUpdate), threadEntry);
                    Interlocked.Increment(ref CurrUpdatenum);
                    // The cap is read again on every pass, so editing the box applies from the
                    // next item. With 20, the 21st item is queued and counted, then the loop waits
                    // until the count drops to 20. Non-integer text makes int.Parse throw; the
                    // catch only prints it, and the closing 启用 and 升级 calls are not reached.
                    string updatenum = textBox_Update.Text;
                    while (CurrUpdatenum > int.Parse(updatenum))
                    {
                    }
                }
                while (UpdateTotalnum != length)
                {
                }
                SetButton_Scan_Enable(0, "启用");
                SetButton_Update(1, "升级");
                SetdataGridViewColumnSort("启用排序");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /**
         * 按照质保日期查询
         */
        private void button_selcet_zhibao_Click(object sender, EventArgs e)
        {
            // Reuses the grid for warranty lookups: rows are cleared, two labels reset to 0, and
            // the ip, state and model headers renamed to serial number, days left and end date;
            // nothing here sets them back.
            dataGridView1.Rows.Clear();
            label_banNum.Text = "0";
            label_minerNum.Text = "0";

            dataGridView1.Columns["ip"].HeaderText = "SN码";
            dataGridView1.Columns["state"].HeaderText = "过保剩余天数";
            dataGridView1.Columns["model"].HeaderText = "过保日期";
            string textbox1Value = textBox1.Text.Trim();
            // One serial number per line; Trim removes the carriage return of Windows line breaks.
            // An empty box still splits into one empty line.
            string[] serialNumbers = textbox1Value.Split('\n');
            // One row per line, blank lines included, so line i and row i stay aligned and
            // Query_zhibao writes back by the same index.
            AdddataGridViewRow(serialNumbers.Length);
            for (int i = 0; i < serialNumbers.Length; i++)
            {
                string serialNumber = serialNumbers[i].Trim();
                SetdataGridViewRow(i, 0, serialNumber);
                // A blank line keeps its empty row but is not looked up.
                if (!(serialNumber == "" || serialNumber == null))
                {
                    // The serial number travels in the ip slot, and i serves as both position and
                    // row index.
                    ThreadEntry threadEntry = new ThreadEntry(i, serialNumber, serialNumbers.Length, i);
                    ThreadPool.SetMaxThreads(150, 150);
                    ThreadPool.SetMinThreads(70, 70);
                    ThreadPool.QueueUserWorkItem(new WaitCallback(Query_zhibao), threadEntry);
                }
            }
        }
        /**
		 * 配置Ip菜单
		 */
        private void button_ConfigureIp_Click(object sender, EventArgs e)
        {
            // Only one Form2 is open at a time, as with Form3.
            if (form2 == null)
            {
                form2 = new Form2();
                form2.Show();
            }
        }

        /**
         * 获得矿机Ip列表
         */
        public List<string> GetAllipList()
        {

            // Builds the list from each checked item of checkedListBox1 and, when
            // checkBox_textbox1 is checked, from textBox1, one line at a time. Any exception, such
            // as int.Parse on a non-numeric octet in a range line, shows 请检查ip格式1 and returns the
            // entries gathered so far.
            List<string> ipList = new List<string>();
            try
            {
                // k is the item's position for GetItemChecked and advances for every item, checked
                // or not.
                int k = 0;
                foreach (string item in checkedListBox1.Items)
                {
                    if (checkedListBox1.GetItemChecked(k))
                    {
                        // The IP text is whatever follows the first full-width colon; with no
                        // colon IndexOf gives -1 and Substring(0) keeps the whole item.
                        int index = item.IndexOf("：");
                        string ipData = item.Substring(index + 1).Trim();
                        string[] ips = ipData.Split('\n');
                        int indexOfLine = -1;
                        int xSegment = -1;
                        int kSegment = -1;
                        double suixingipSegment = 0;
                        for (int j = 0; j < ips.Length; j++)
                        {
                            // Each x becomes a dot, so "3x7" is read as "3.7".
                            ips[j] = ips[j].Replace("x", ".");
                            ips[j] = ips[j].Replace("x", ".");
                            ips[j] = ips[j].Replace("x", ".");
                            // Lines are classified by how many parts a split on dots and on dashes
                            // gives, tested in order. A line with one dot and a dash therefore
                            // lands in the two-part branch and is kept as typed, since it does not
                            // parse as a number.
                            string[] dotParts = ips[j].Split('.');
                            string[] dashParts = ips[j].Split('-');
                            //多个ip
                            if (dotParts.Length == 4)
                            {
                                // Four dot parts: taken as a full address without further checks.
                                ipList.Add(ips[j].Trim());
                            }
                            //ip段
                            else if (dotParts.Length == 7 && dashParts.Length == 2)
                            {
                                // A range like a.b.3.10-a.b.5.20 (seven dot parts, two dash parts)
                                // becomes one dashed entry per third octet: a.b.3.10-255,
                                // a.b.4.1-255, a.b.5.1-20. Within one third octet,
                                // a.b.3.10-a.b.3.20 gives a.b.3.10-20. A start third octet above
                                // the end one skips the line.
                                string[] startParts = dashParts[0].Split('.');
                                string[] endParts = dashParts[1].Split('.');
                                if (int.Parse(startParts[2]) > int.Parse(endParts[2]))
                                {
                                    continue;
                                }
                                for (int x = 0; x < int.Parse(endParts[2]) - int.Parse(startParts[2]) + 1; x++)
                                {
                                    string ip1 = startParts[0];
                                    string ip2 = startParts[1];
                                    string ip3 = (int.Parse(startParts[2]) + x).ToString();
                                    string ip4 = "1";
                                    // Third octets are compared as strings, so only the first and
                                    // last take the given fourth octets; those between use 1 and
                                    // 255.
                                    if (ip3.Equals(startParts[2]))
                                    {
                                        ip4 = startParts[3];
                                    }
                                    if (ip3.Equals(endParts[2]))
                                    {
                                        ipList.Add(ip1 + "." + ip2 + "." + ip3 + "." + ip4 + "-" + endParts[3]);
                                    }
                                    else
                                    {
                                        ipList.Add(ip1 + "." + ip2 + "." + ip3 + "." + ip4 + "-255");
                                    }


                                }
                            }
                            //快速匹配不含-
                            else if (dotParts.Length == 2)
                            {
                                // Two dot parts, e.g. "3.7": if it parses as a number it goes
                                // between textBox_kuaisupipei1 and textBox_kuaisupipei4, giving
                                // P1.3.7.P4; otherwise the line is kept as typed.
                                if (double.TryParse(ips[j], out suixingipSegment))
                                {
                                    ipList.Add(textBox_kuaisupipei1.Text + "." + ips[j].Trim() + "." + textBox_kuaisupipei4.Text);
                                }
                                else
                                {
                                    ipList.Add(ips[j].Trim());
                                }
                            }
                            //快速匹配 含-
                            else if (dashParts.Length == 2)
                            {
                                // A dash without dots, e.g. "3-5", gives P1.P2.3.P4, P1.P2.4.P4
                                // and P1.P2.5.P4 from the kuaisupipei boxes. A start above the end
                                // gives no entries, and non-numeric ends keep the line as typed.
                                if (int.TryParse(dashParts[1], out kSegment) && int.TryParse(dashParts[0], out xSegment))
                                {
                                    for (int x = 0; x < int.Parse(dashParts[1]) - int.Parse(dashParts[0]) + 1; x++)
                                    {
                                        string ip1 = (int.Parse(dashParts[0]) + x).ToString();
                                        ipList.Add(textBox_kuaisupipei1.Text + "." + textBox_kuaisupipei2.Text + "." + ip1 + "." + textBox_kuaisupipei4.Text);
                                    }
                                }
                                else
                                {
                                    ipList.Add(ips[j].Trim());
                                }
                            }
                            //IP段
                            else if (int.TryParse(ips[j], out indexOfLine))
                            {
                                // A bare number from 1 to 255 becomes the third octet between the
                                // kuaisupipei boxes; numbers outside that range are dropped.
                                if (!(1 > int.Parse(ips[j]) || int.Parse(ips[j]) > 255))
                                {
                                    ipList.Add(textBox_kuaisupipei1.Text + "." + textBox_kuaisupipei2.Text + "." + ips[j].Trim() + "." + textBox_kuaisupipei4.Text);
                                }
                            }
                            //一个IP
                            else
                            {
                                // Anything else is added trimmed, so a blank line adds an empty
                                // string.
                                ipList.Add(ips[j].Trim());
                            }
                        }

                    }
                    k++;
                }
                //获取textBox1矿机ip
                if (checkBox_textbox1.CheckState == CheckState.Checked)
                {
                    // textBox1 lines follow the same rules as the list items above, without the
                    // colon step.
                    string textboxIp = textBox1.Text.Trim();
                    string[] ips = textboxIp.Split('\n');
                    int indexOfLine = -1;
                    int xSegment = -1;
                    int kSegment = -1;
                    double suixingipSegment = 0;
                    for (int j = 0; j < ips.Length; j++)
                    {
                        ips[j] = ips[j].Replace("x", ".");
                        ips[j] = ips[j].Replace("x", ".");
                        ips[j] = ips[j].Replace("x", ".");
                        string[] dotParts = ips[j].Split('.');
                        string[] dashParts = ips[j].Split('-');
                        //多个ip
                        if (dotParts.Length == 4)
                        {
                            ipList.Add(ips[j].Trim());
                        }
                        //ip段
                        else if (dotParts.Length == 7 && dashParts.Length == 2)
                        {
                            string[] startParts = dashParts[0].Split('.');
                            string[] endParts = dashParts[1].Split('.');
                            if (int.Parse(startParts[2]) > int.Parse(endParts[2]))
                            {
                                continue;
                            }
                            for (int x = 0; x < int.Parse(endParts[2]) - int.Parse(startParts[2]) + 1; x++)
                            {
                                string ip1 = startParts[0];
                                string ip2 = startParts[1];
                                string ip3 = (int.Parse(startParts[2]) + x).ToString();
                                string ip4 = "1";
                                if (ip3.Equals(startParts[2]))
                                {
                                    ip4 = startParts[3];
                                }
                                if (ip3.Equals(endParts[2]))
                                {
                                    ipList.Add(ip1 + "." + ip2 + "." + ip3 + "." + ip4 + "-" + endParts[3]);
                                }
                                else
                                {
                                    ipList.Add(ip1 + "." + ip2 + "." + ip3 + "." + ip4 + "-255");
                                }
                            }
                        }
                        //快速匹配不含-
                        else if (dotParts.Length == 2)
                        {
                            if (double.TryParse(ips[j], out suixingipSegment))
                            {
                                ipList.Add(textBox_kuaisupipei1.Text + "." + ips[j].Trim() + "." + textBox_kuaisupipei4.Text);
                            }
                            else
                            {
                                ipList.Add(ips[j].Trim());
                            }
                        }
                        //快速匹配 含-
                        else if (dashParts.Length == 2)
                        {
                            if (int.TryParse(dashParts[1], out kSegment) && int.TryParse(dashParts[0], out xSegment))
                            {
                                for (int x = 0; x < int.Parse(dashParts[1]) - int.Parse(dashParts[0]) + 1; x++)
                                {
                                    string ip1 = (int.Parse(dashParts[0]) + x).ToString();
                                    ipList.Add(textBox_kuaisupipei1.Text + "." + textBox_kuaisupipei2.Text + "." + ip1 + "." + textBox_kuaisupipei4.Text);
                                }
                            }
                            else
                            {
                                ipList.Add(ips[j].Trim());
                            }
                        }
                        //IP段
                        else if (int.TryParse(ips[j], out indexOfLine))
                        {
                            if (!(1 > int.Parse(ips[j]) || int.Parse(ips[j]) > 255))
                            {
                                ipList.Add(textBox_kuaisupipei1.Text + "." + textBox_kuaisupipei2.Text + "." + ips[j].Trim() + "." + textBox_kuaisupipei4.Text);
                            }
                        }
                        //一个IP
                        else
                        {
                            ipList.Add(ips[j].Trim());
                        }
                    }
                }

            }
            catch
            {
                MessageBox.Show("请检查ip格式1");
            }

            return ipList;
        }
    }
}
