/*
 * Pushes pool, worker and work-mode settings from the form's inputs to the miners listed in
 * dataGridView1, and holds the string helpers and checkbox handlers that support that work. Each
 * bulk action starts a background thread that queues one thread-pool job per selected grid cell,
 * taking the address from column 0 of that cell's row. Most jobs read the device's current
 * settings through an Ant_S9, shenma or GoldShell object, overwrite only the fields the user
 * ticked, and write them back. A pair of shared counters coordinates each action: one counts jobs
 * in flight so queuing can be throttled, and the other counts finished jobs so the coordinator can
 * spin until all are done before it re-enables scanning and column sorting. The other handlers
 * enable input groups, open a device's web page, refill the pool boxes from a row, and shut down
 * the web drivers when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using NPOI.SS.Formula.Functions;
using System.Runtime.Remoting.Messaging;
using NPOI.Util;
using System.Collections.Concurrent;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using ServiceStack;
using quaveDor.Communicator;

namespace quaveDor
{
    public partial class Form1 : Form
    {
        //字符串返回IP
        public List<string> GetipList(List<string> lists)
        {
            //去除空格和不规则数据
            List<string> NewList = new List<string>();
            // Expands a list of address entries into a list with no repeats. An entry with no
            // hyphen is trimmed and kept as it is. A range entry keeps the first three octets of
            // its start address and counts the last octet up to the number after the hyphen.
            try
            {
                foreach (string item in lists)
                {
                    if (item.IndexOf("-") == -1)
                    {
                        if (NewList.IndexOf(item.Trim()) == -1)
                        {
                            NewList.Add(item.Trim());
                        }
                    }
                    else
                    {
                        string[] IPSplit = item.Split('-');
                        string[] startOctets = IPSplit[0].Split('.');
                        if (startOctets.Length == 4)
                        {
                            int ipCount = int.Parse(IPSplit[1]) - int.Parse(startOctets[3]) + 1;
                            for (int ip4 = 0; ip4 < ipCount; ip4++)
                            {
                                string newip4 = (int.Parse(startOctets[3]) + ip4).ToString();
                                string strip = startOctets[0] + "." + startOctets[1] + "." + startOctets[2] + "." + newip4;
                                if (NewList.IndexOf(strip) == -1)
                                {
                                    NewList.Add(strip);
                                }
                            }
                        }
                        else
                        {
                            // A hyphenated entry whose left side does not have four dot-separated
                            // parts is added whole, and the duplicate check is skipped for it.
                            NewList.Add(item.Trim());
                        }
                    }
                }
            }
            catch
            {
                // A non-numeric octet or range end makes int.Parse throw. The user sees a message,
                // and the entries collected before the failure are still returned.
                MessageBox.Show("请检查ip格式2");
            }

            return NewList;
        }

        //scan
        public string getLogBadChip(string str, string strBefore, string strAfter)
        {
            // strBefore and strAfter go into the pattern as regex text, not literal text, so
            // characters such as '[' or '.' must be escaped by the caller. The result is the lazy
            // capture of the first match. For 'chain[1]x chain[2]y' with before @"chain\[" and
            // after @"\]", the result is "1". The result is an empty string when nothing matches.
            Regex rg = new Regex(strBefore + "(.*?)" + strAfter);
            MatchCollection matchCollection = rg.Matches(str);

            string bad_chip_chain1 = "";
            string bad_chip_chain2 = "";
            string bad_chip_chain3 = "";

            if (matchCollection.Count > 0)
            {
                for (int j = 0; j < matchCollection.Count; j++)
                {
                    if (j == 0)
                    {
                        // Each match's text is matched again by the same regex to pull out its
                        // capture group.
                        bad_chip_chain1 = rg.Match(matchCollection[0].ToString()).Groups[1].Value;
                    }
                    else if (j == 1)
                    {
                        bad_chip_chain2 = rg.Match(matchCollection[1].ToString()).Groups[1].Value;
                    }
                    else if (j == 2)
                    {
                        bad_chip_chain3 = rg.Match(matchCollection[2].ToString()).Groups[1].Value;
                    }
                }
            }
            return bad_chip_chain1;
        }



        /// <summary>
        /// Opens a URL for the row of the current cell through the shell's default handler. The
        /// address comes from column 0 and the miner type from column 2. The clicked column picks
        /// the page: column 1 opens the port-6060 nonces path, column 28 opens the update page with
        /// login details in the URL, and any other column opens the root page.
        /// </summary>
        private void dataGridView1_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            int columnIndex = e.ColumnIndex;
            string strip = "";
            // The row comes from CurrentCell, not from e.RowIndex. An empty address cell leaves
            // strip empty, so the URL is just the scheme.
            if (dataGridView1.Rows[dataGridView1.CurrentCell.RowIndex].Cells[0].Value != null)
            {
                strip = (dataGridView1.Rows[dataGridView1.CurrentCell.RowIndex].Cells[0].Value).ToString();
            }
            string url = "http://" + strip;
            Console.WriteLine(e.ColumnIndex);
            Console.WriteLine(url);

            string nowminer_type = "";
            try
            {
                if (dataGridView1.Rows[dataGridView1.CurrentCell.RowIndex].Cells[2].Value != null)
                {
                    nowminer_type = dataGridView1.Rows[dataGridView1.CurrentCell.RowIndex].Cells[2].Value.ToString();
                }
            }
            catch
            {

            }

            if (columnIndex == 1)
            {
                url = "http://" + strip + ":6060/nonces";
            }
            else if (columnIndex == 28)
            {
                url = "http://root:root@" + strip + "/#update";
            }
            else
            {
                // For other columns, login details are added when the type text contains 'Ant' or
                // 'whats'. Both tests run, so a type containing both substrings ends with the
                // second URL.
                if (nowminer_type.IndexOf("Ant") > -1)
                {
                    url = "http://root:root@" + strip;
                }
                if (nowminer_type.IndexOf("whats") > -1)
                {
                    url = "http://admin:admin@" + strip;
                }
            }
            try
            {
                Console.WriteLine(url);
                // Failures to launch, for example when no handler is registered for the URL, are
                // ignored.
                System.Diagnostics.Process.Start(url);
            }
            catch
            {

            }
        }


        private void button_set_select_Click(object sender, EventArgs e)
        {
            // The count shown is the number of selected cells, not rows. On OK, SetPool_Selected
            // runs on a background thread, and IsBackground keeps that thread from holding the
            // process open at exit.
            if (MessageBox.Show("【" + dataGridView1.SelectedCells.Count.ToString() + "台】请检查好矿池、矿工\n确定修改吗？", "确定配置", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {


                var thread = new Thread(new ThreadStart(SetPool_Selected));
                thread.IsBackground = true;
                thread.Start();


            }
        }
        /// <summary>
        /// Coordinates a bulk pool write. It locks scanning and sorting, sizes the progress bar to
        /// the selected cell count, then queues one startSetPool job per selected cell. Two
        /// selected cells on the same row queue that row twice, and iplength counts both of them.
        /// </summary>
        public void SetPool_Selected()
        {

            // Both counters must be zeroed before anything is queued, because jobs from this run
            // decrement CurrSetPoolnum and increment SetPoolTotalnum as they finish.
            SetPoolTotalnum = 0;
            CurrSetPoolnum = 0;
            //scan按钮禁用
            SetButton_Scan_Enable(0, "禁用");
            //排序表格禁用
            SetdataGridViewColumnSort("禁用排序");
            //进度条
            DataGridViewSelectedCellCollection selectedCells = dataGridView1.SelectedCells;
            var iplength = selectedCells.Count;
            SetPool_SetprogressBar(iplength, "");
            //开启扫描ip的线程

            for (int i = 0; i < selectedCells.Count; i++)
            {
                string nowIp = selectedCells[i].EditedFormattedValue.ToString();
                int rowIndex = selectedCells[i].RowIndex;
                // The address is read from column 0 of the cell's row, whichever column was
                // selected. A null there throws, which ends this thread before the remaining cells
                // are queued.
                string ip = dataGridView1.Rows[rowIndex].Cells[0].Value.ToString();
                ThreadEntry te = new ThreadEntry(i, ip, iplength, rowIndex);
                //设置线程池 
                ThreadPool.SetMaxThreads(3000, 3000);
                // These pool limits apply to the whole process and are set again on every pass. A
                // minimum of 70 lets that many jobs start at once without waiting for the pool's
                // gradual thread creation.
                ThreadPool.SetMinThreads(70, 70);
                //添加线程池队列
                ThreadPool.QueueUserWorkItem(new WaitCallback(startSetPool), te);
                SetdataGridViewRow(rowIndex, 1, "正在配置");
                // Throttle: this thread spins until no more than 250 jobs are in flight, since
                // each finishing job decrements the counter.
                Interlocked.Increment(ref CurrSetPoolnum);
                while (CurrSetPoolnum > 250) { }
            }
            // Spins until every job has counted itself finished. startSetPool stops
            // SetPoolTotalnum at iplength, so this equality can be reached.
            while (SetPoolTotalnum != iplength) { }

            //scan按钮启用
            SetButton_Scan_Enable(0, "启用");
            //排序表格启用
            SetdataGridViewColumnSort("启用排序");
        }
        /// <summary>
        /// Thread-pool body for one address. It tries the Ant_S9, GoldShell and shenma writers in
        /// that order, each inside its own try, so a device that fails one protocol still gets the
        /// others. It then updates the counters that SetPool_Selected waits on and marks the row.
        /// </summary>
        public void startSetPool(object oj)
        {
            ThreadEntry curtE = oj as ThreadEntry;
            int iplength = curtE.iplength;

            int rowIndex = curtE.rowIndex;
            
            try
            {
                startSetAntPool(curtE);
            }
            catch {
            }
            try
            {
                // startSetGoldShellPool returns a Task that is not awaited here. The call returns
                // at its first await, and the GoldShell exchange continues on its own; its
                // exceptions do not reach this catch.
                startSetGoldShellPool(curtE);
            }
            catch
            {
            }
            try
            {
                startSetShenmaPool(curtE);
            }
            catch { }
            try
            {

                // The finished count is not raised past iplength, which keeps the coordinator's
                // equality wait reachable. The in-flight count is always decremented, which
                // releases the throttle loop.
                if (SetPoolTotalnum < iplength)
                {
                    Interlocked.Increment(ref SetPoolTotalnum);
                }
                Interlocked.Decrement(ref CurrSetPoolnum);
            }
            catch { }
            try
            {
                SetdataGridViewRow(rowIndex, 1, "已配置");
                // The progress text reads finished over total, for example 37/120.
                SetPool_SetprogressBarValue(SetPoolTotalnum, SetPoolTotalnum.ToString() + "/" + iplength.ToString());
            }
            catch (Exception e)
            {

                Console.WriteLine(e.Message);

            }
        }

        /// <summary>
        /// Builds an Ant_S9 request from the device's current settings and the form. All three pool
        /// and worker fields are cleared first, so unticked pools are written back empty. A ticked
        /// pool takes the pool text and password, and takes a worker only when the worker box is
        /// not blank.
        /// </summary>
        public void startSetAntPool(object oj)
        {
            ThreadEntry curtE = oj as ThreadEntry;
            string ip = curtE.ip;
            int rowIndex = curtE.rowIndex;
            try
            {
                Ant_S9 ant_S9 = new Ant_S9();
                MinePool minePool = ant_S9.GetPool(ip);
                // comboBox_chaoPingStr is a form field copied into the request unchanged.
                minePool.comboBox_chaoPing = comboBox_chaoPingStr;

                // SplitIp[0] to SplitIp[3] assume a four-part dotted address. Fewer parts throw,
                // and the catch skips the write for this device.
                string[] SplitIp = ip.Split('.');


                minePool.pool1 = "";
                minePool.worker1 = "";
                minePool.pool2 = "";
                minePool.worker2 = "";
                minePool.pool3 = "";
                minePool.worker3 = "";
                if (checkBox_pool1.CheckState == CheckState.Checked)
                {
                    minePool.pool1 = textBox_pool1.Text.Trim();
                    if (radioButton_ip1.Checked)
                    {
                        if (!textBox_worker1.Text.Trim().Equals(""))
                        {
                            minePool.worker1 = (textBox_worker1.Text).Trim() + "." + SplitIp[0] + "x" + SplitIp[1] + "x" + SplitIp[2] + "x" + SplitIp[3];
                        }

                    }
                    if (radioButton_nochange1.Checked)
                    {
                        if (!textBox_worker1.Text.Trim().Equals(""))
                        {
                            minePool.worker1 = (textBox_worker1.Text).Trim() + "." + SplitIp[0] + "x" + SplitIp[1] + "x" + SplitIp[2] + "x" + SplitIp[3];
                        }

                    }
                    if (radioButton_clear1.Checked)
                    {
                        if (!textBox_worker1.Text.Trim().Equals(""))
                        {
                            minePool.worker1 = (textBox_worker1.Text).Trim();
                        }

                    }
                    // Passwords are not cleared above, so an unticked pool keeps the password that
                    // GetPool returned.
                    minePool.password1 = textBox_password1.Text.Trim();
                }
                if (checkBox_pool2.CheckState == CheckState.Checked)
                {
                    minePool.pool2 = textBox_pool2.Text.Trim();
                    if (radioButton_ip2.Checked)
                    {
                        if (!textBox_worker2.Text.Trim().Equals(""))
                        {
                            minePool.worker2 = (textBox_worker2.Text).Trim() + "." + SplitIp[0] + "x" + SplitIp[1] + "x" + SplitIp[2] + "x" + SplitIp[3];
                        }

                    }
                    if (radioButton_nochange2.Checked)
                    {
                        if (!textBox_worker2.Text.Trim().Equals(""))
                        {
                            minePool.worker2 = (textBox_worker2.Text).Trim() + "." + SplitIp[0] + "x" + SplitIp[1] + "x" + SplitIp[2] + "x" + SplitIp[3];
                        }

                    }
                    if (radioButton_clear2.Checked)
                    {
                        if (!textBox_worker2.Text.Trim().Equals(""))
                        {
                            minePool.worker2 = (textBox_worker2.Text).Trim();
                        }

                    }
                    minePool.password2 = textBox_password2.Text.Trim();
                }
                if (checkBox_pool3.CheckState == CheckState.Checked)
                {
                    minePool.pool3 = textBox_pool3.Text.Trim();
                    if (radioButton_ip3.Checked)
                    {
                        if (!textBox_worker3.Text.Trim().Equals(""))
                        {
                            minePool.worker3 = (textBox_worker3.Text).Trim() + "." + SplitIp[0] + "x" + SplitIp[1] + "x" + SplitIp[2] + "x" + SplitIp[3];
                        }

                    }
                    if (radioButton_nochange3.Checked)
                    {
                        if (!textBox_worker3.Text.Trim().Equals(""))
                        {
                            minePool.worker3 = (textBox_worker3.Text).Trim() + "." + SplitIp[0] + "x" + SplitIp[1] + "x" + SplitIp[2] + "x" + SplitIp[3];
                        }

                    }
                    if (radioButton_clear3.Checked)
                    {
                        if (!textBox_worker3.Text.Trim().Equals(""))
                        {
                            minePool.worker3 = (textBox_worker3.Text).Trim();
                        }

                    }
                    minePool.password3 = textBox_password3.Text.Trim();
                }
                // These rules run in order, and later ones overwrite earlier ones. Normal gives 0;
                // any other choice first gives 1; then radioButton_digonghao gives 3 and
                // radioButton_chaoping gives 4, so the sleep button ends as 1. With the box
                // unticked, work_mode keeps the value read from the device.
                if (checkBox_Model.CheckState == CheckState.Checked)
                {
                    if (radioButton_normal.Checked)
                    {
                        minePool.work_mode = "0";
                    }
                    if (!radioButton_normal.Checked)
                    {
                        minePool.work_mode = "1";
                    }
                    if (radioButton_digonghao.Checked)
                    {
                        minePool.work_mode = "3";
                    }
                    if (radioButton_chaoping.Checked)
                    {
                        minePool.work_mode = "4";
                    }
                }
                // A single SetPool call writes pools, workers and mode together.
                ant_S9.SetPool(minePool);
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Applies the same form-to-device mapping to shenma devices, reading through GetInfo and
        /// without clearing anything first, so unticked pools keep the values read from the device.
        /// Unlike the Ant path, the worker is set even when its box is blank; the ip buttons then
        /// give '.192x168x1x10'.
        /// </summary>
        public void startSetShenmaPool(object oj)
        {
            ThreadEntry curtE = oj as ThreadEntry;
            string ip = curtE.ip;
            int rowIndex = curtE.rowIndex;
            try
            {
                autoRouteLogin.shenma shenma = new autoRouteLogin.shenma();
                CommunicateInfo minePool = shenma.GetInfo(rowIndex, ip);
                // The address is stored on the info object because SetPool receives only that
                // object.
                minePool.ip = ip;
                string[] SplitIp = ip.Split('.');


                if (checkBox_pool1.CheckState == CheckState.Checked)
                {
                    minePool.pool1 = textBox_pool1.Text.Trim();
                    if (radioButton_ip1.Checked)
                    {
                        minePool.worker1 = (textBox_worker1.Text).Trim() + "." + SplitIp[0] + "x" + SplitIp[1] + "x" + SplitIp[2] + "x" + SplitIp[3];
                    }
                    if (radioButton_nochange1.Checked)
                    {
                        minePool.worker1 = (textBox_worker1.Text).Trim() + "." + SplitIp[0] + "x" + SplitIp[1] + "x" + SplitIp[2] + "x" + SplitIp[3];
                    }
                    if (radioButton_clear1.Checked)
                    {
                        minePool.worker1 = (textBox_worker1.Text).Trim();
                    }
                    minePool.password1 = textBox_password1.Text.Trim();
                }
                if (checkBox_pool2.CheckState == CheckState.Checked)
                {
                    minePool.pool2 = textBox_pool2.Text.Trim();
                    if (radioButton_ip2.Checked)
                    {
                        minePool.worker2 = (textBox_worker2.Text).Trim() + "." + SplitIp[0] + "x" + SplitIp[1] + "x" + SplitIp[2] + "x" + SplitIp[3];
                    }
                    if (radioButton_nochange2.Checked)
                    {
                        minePool.worker2 = (textBox_worker2.Text).Trim() + "." + SplitIp[0] + "x" + SplitIp[1] + "x" + SplitIp[2] + "x" + SplitIp[3];
                    }
                    if (radioButton_clear2.Checked)
                    {
                        minePool.worker2 = (textBox_worker2.Text).Trim();
                    }
                    minePool.password2 = textBox_password2.Text.Trim();
                }
                if (checkBox_pool3.CheckState == CheckState.Checked)
                {
                    minePool.pool3 = textBox_pool3.Text.Trim();
                    if (radioButton_ip3.Checked)
                    {
                        minePool.worker3 = (textBox_worker3.Text).Trim() + "." + SplitIp[0] + "x" + SplitIp[1] + "x" + SplitIp[2] + "x" + SplitIp[3];
                    }
                    if (radioButton_nochange3.Checked)
                    {
                        minePool.worker3 = (textBox_worker3.Text).Trim() + "." + SplitIp[0] + "x" + SplitIp[1] + "x" + SplitIp[2] + "x" + SplitIp[3];
                    }
                    if (radioButton_clear3.Checked)
                    {
                        minePool.worker3 = (textBox_worker3.Text).Trim();
                    }
                    minePool.password3 = textBox_password3.Text.Trim();
                }


                shenma.SetPool(minePool);

            }
            catch
            {
            }
        }

        /// <summary>
        /// GoldShell version of the same mapping. It awaits GetInfo, then builds worker suffixes
        /// with underscores and a last octet padded to three digits. As in the shenma path,
        /// unticked pools keep their device values.
        /// </summary>
        private async Task startSetGoldShellPool(object oj)
        {
            ThreadEntry curtE = oj as ThreadEntry;
            string ip = curtE.ip;
            int rowIndex = curtE.rowIndex;
            try
            {
                autoRouteLogin.GoldShell goldShell = new autoRouteLogin.GoldShell();
                CommunicateInfo minePool = await goldShell.GetInfo(rowIndex, ip);
                minePool.ip = ip;

                // IP地址处理
                string[] SplitIp = ip.Split('.');
                string ip4 = SplitIp[3];
                if (SplitIp[3].Length == 1)
                {
                    ip4 = "00" + SplitIp[3];
                }
                if (SplitIp[3].Length == 2)
                {
                    ip4 = "0" + SplitIp[3];
                }
                if (checkBox_pool1.CheckState == CheckState.Checked)
                {
                    minePool.pool1 = textBox_pool1.Text.Trim();
                    if (radioButton_ip1.Checked)
                    {
                        minePool.worker1 = (textBox_worker1.Text).Trim() + "." + SplitIp[0] + "_" + SplitIp[1] + "_" + SplitIp[2] + "_" + ip4;
                    }
                    if (radioButton_nochange1.Checked)
                    {
                        minePool.worker1 = (textBox_worker1.Text).Trim() + "." + SplitIp[0] + "_" + SplitIp[1] + "_" + SplitIp[2] + "_" + ip4;
                    }
                    if (radioButton_clear1.Checked)
                    {
                        minePool.worker1 = (textBox_worker1.Text).Trim();
                    }
                    minePool.password1 = textBox_password1.Text.Trim();
                }
                if (checkBox_pool2.CheckState == CheckState.Checked)
                {
                    minePool.pool2 = textBox_pool2.Text.Trim();
                    if (radioButton_ip2.Checked)
                    {
                        minePool.worker2 = (textBox_worker2.Text).Trim() + "." + SplitIp[0] + "_" + SplitIp[1] + "_" + SplitIp[2] + "_" + ip4;
                    }
                    if (radioButton_nochange2.Checked)
                    {
                        minePool.worker2 = (textBox_worker2.Text).Trim() + "." + SplitIp[0] + "_" + SplitIp[1] + "_" + SplitIp[2] + "_" + ip4;
                    }
                    if (radioButton_clear2.Checked)
                    {
                        minePool.worker2 = (textBox_worker2.Text).Trim();
                    }
                    minePool.password2 = textBox_password2.Text.Trim();
                }
                if (checkBox_pool3.CheckState == CheckState.Checked)
                {
                    minePool.pool3 = textBox_pool3.Text.Trim();
                    if (radioButton_ip3.Checked)
                    {
                        minePool.worker3 = (textBox_worker3.Text).Trim() + "." + SplitIp[0] + "_" + SplitIp[1] + "_" + SplitIp[2] + "_" + ip4;
                    }
                    if (radioButton_nochange3.Checked)
                    {
                        minePool.worker3 = (textBox_worker3.Text).Trim() + "." + SplitIp[0] + "_" + SplitIp[1] + "_" + SplitIp[2] + "_" + ip4;
                    }
                    if (radioButton_clear3.Checked)
                    {
                        minePool.worker3 = (textBox_worker3.Text).Trim();
                    }
                    minePool.password3 = textBox_password3.Text.Trim();
                }
                goldShell.SetPool(minePool);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ticking a pool box enables that pool's text boxes and worker-mode buttons, and unticking
        /// disables them. The pool setters read the same CheckState to decide whether this group is
        /// sent.
        /// </summary>
        private void checkBox_pool1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_pool1.CheckState == CheckState.Checked)
            {
                textBox_pool1.Enabled = true;
                textBox_worker1.Enabled = true;
                textBox_password1.Enabled = true;
                radioButton_ip1.Enabled = true;
                radioButton_nochange1.Enabled = true;
                radioButton_clear1.Enabled = true;

            }
            else
            {
                textBox_pool1.Enabled = false;
                textBox_worker1.Enabled = false;
                textBox_password1.Enabled = false;
                radioButton_ip1.Enabled = false;
                radioButton_nochange1.Enabled = false;
                radioButton_clear1.Enabled = false;

            }
        }



        /// <summary>
        /// Same enable toggle for the second pool group.
        /// </summary>
        private void checkBox_pool2_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_pool2.CheckState == CheckState.Checked)
            {
                textBox_pool2.Enabled = true;
                textBox_worker2.Enabled = true;
                textBox_password2.Enabled = true;
                radioButton_ip2.Enabled = true;
                radioButton_nochange2.Enabled = true;
                radioButton_clear2.Enabled = true;

            }
            else
            {
                textBox_pool2.Enabled = false;
                textBox_worker2.Enabled = false;
                textBox_password2.Enabled = false;
                radioButton_ip2.Enabled = false;
                radioButton_nochange2.Enabled = false;
                radioButton_clear2.Enabled = false;

            }
        }

        /// <summary>
        /// Same enable toggle for the third pool group.
        /// </summary>
        private void checkBox_pool3_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_pool3.CheckState == CheckState.Checked)
            {
                textBox_pool3.Enabled = true;
                textBox_worker3.Enabled = true;
                textBox_password3.Enabled = true;
                radioButton_ip3.Enabled = true;
                radioButton_nochange3.Enabled = true;
                radioButton_clear3.Enabled = true;
            }
            else
            {
                textBox_pool3.Enabled = false;
                textBox_worker3.Enabled = false;
                textBox_password3.Enabled = false;
                radioButton_ip3.Enabled = false;
                radioButton_nochange3.Enabled = false;
                radioButton_clear3.Enabled = false;
            }
        }

        /// <summary>
        /// Also shows or hides button_changeModels, so the mode-only action is available only while
        /// this box is ticked.
        /// </summary>
        private void checkBox_Model_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_Model.CheckState == CheckState.Checked)
            {
                radioButton_normal.Enabled = true;
                radioButton_sleep.Enabled = true;
                radioButton_digonghao.Enabled = true;
                radioButton_chaoping.Enabled = true;
                button_changeModels.Visible = true;


            }
            else
            {
                radioButton_normal.Enabled = false;
                radioButton_sleep.Enabled = false;
                button_changeModels.Visible = false;
                radioButton_digonghao.Enabled = false;
                radioButton_chaoping.Enabled = false;
            }
        }


        /// <summary>
        /// Splits the double-clicked entry on the full-width colon '：'. It opens a Form3 editor
        /// with the text after the colon in textBox1, the text before it in textBox2, and the
        /// entry's index and original string. The editor opens only while form3 is null. With no
        /// selection, or an entry without a colon, an exception is thrown and the click is ignored.
        /// </summary>
        private void checkedListBox1_MouseDoubleClick(object sender, MouseEventArgs e)
        {

            try
            {
                string oldstrip = checkedListBox1.SelectedItem.ToString();
                string[] strips = oldstrip.Split('：');
                int oldIndex = checkedListBox1.SelectedIndex;
                if (form3 == null)
                {
                    form3 = new Form3();
                    form3.index = oldIndex;
                    form3.textBox1.Text = strips[1];
                    form3.textBox2.Text = strips[0];
                    form3.str = oldstrip;
                    form3.Show();
                }
            }
            catch { }



        }

        /// <summary>
        /// Ticking checks every entry. Unticking does not clear them; it inverts each entry's check
        /// instead.
        /// </summary>
        private void checkBox1_CheckStateChanged(object sender, EventArgs e)
        {
            if (checkBox1.CheckState == CheckState.Checked)
            {
                for (int i = 0; i < checkedListBox1.Items.Count; i++)
                {
                    checkedListBox1.SetItemChecked(i, true);
                }
            }
            else
            {
                for (int i = 0; i < checkedListBox1.Items.Count; i++)
                {
                    if (checkedListBox1.GetItemChecked(i) == true)
                    {
                        checkedListBox1.SetItemChecked(i, false);
                    }
                    else
                    {
                        checkedListBox1.SetItemChecked(i, true);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the highlighted entry, which need not be one of the checked entries. Nothing
        /// happens when no entry is highlighted.
        /// </summary>
        private void button_del_Click(object sender, EventArgs e)
        {
            if (checkedListBox1.SelectedIndex > -1)
            {
                checkedListBox1.Items.RemoveAt(checkedListBox1.SelectedIndex);
            }
        }

        /// <summary>
        /// textBox1 is editable only while its checkbox is ticked.
        /// </summary>
        private void checkBox_textbox1_CheckStateChanged(object sender, EventArgs e)
        {
            if (checkBox_textbox1.CheckState == CheckState.Checked)
            {
                textBox1.Enabled = true;
            }
            else
            {
                textBox1.Enabled = false;
            }
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            //点击“确定”按钮，关闭窗体；点击“取消”按钮，则取消关闭窗体
            DialogResult result = MessageBox.Show("你确定要关闭吗！", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
            // On OK, settings are saved first. Then every web driver is closed and quit, and every
            // driver service is disposed. Each of these steps has its own try, so one failure does
            // not stop the rest. Cancel keeps the form open.
            if (result == DialogResult.OK)
            {

                e.Cancel = false;
                new SettingsClass().saveTheConfig();

                Console.WriteLine("iWebDriverList.Count" + iWebDriverList.Count.ToString());
                Console.WriteLine("driverServiceList.Count" + driverServiceList.Count.ToString());
                foreach (IWebDriver iWebDriver in iWebDriverList)
                {
                    if (iWebDriver != null)
                    {
                        try
                        {
                            // Close shuts the driver's current window, and Quit ends the session
                            // with its browser.
                            iWebDriver.Close();
                        }
                        catch
                        {

                        }
                        try
                        {
                            iWebDriver.Quit();
                        }
                        catch
                        {

                        }

                    }

                }
                foreach (ChromeDriverService driverService in driverServiceList)
                {
                    if (driverService != null)
                    {
                        try
                        {
                            driverService.Dispose();
                        }
                        catch
                        {

                        }

                    }

                }

            }
            else
            {
                e.Cancel = true;
            }

        }

        private void button_fillUp_Click(object sender, EventArgs e)
        {
            // Copies pool and worker values from columns 22 to 27 of the first selected cell's row
            // into the three pool and worker boxes. With no selection, the catch leaves row 0 in
            // use. The password boxes are left as they are.
            int selectedRowIndex = 0;
            try
            {
                selectedRowIndex = (dataGridView1.SelectedCells[0]).RowIndex;
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.Message);
            }


            string pool1 = "";
            string worker1 = "";
            string pool2 = "";
            string worker2 = "";
            string pool3 = "";
            string worker3 = "";

            if (dataGridView1.Rows[selectedRowIndex].Cells[22].Value != null)
            {
                pool1 = (dataGridView1.Rows[selectedRowIndex].Cells[22].Value).ToString();
            }
            if (dataGridView1.Rows[selectedRowIndex].Cells[23].Value != null)
            {
                worker1 = (dataGridView1.Rows[selectedRowIndex].Cells[23].Value).ToString();
            }
            if (dataGridView1.Rows[selectedRowIndex].Cells[24].Value != null)
            {
                pool2 = (dataGridView1.Rows[selectedRowIndex].Cells[24].Value).ToString();
            }
            if (dataGridView1.Rows[selectedRowIndex].Cells[25].Value != null)
            {
                worker2 = (dataGridView1.Rows[selectedRowIndex].Cells[25].Value).ToString();
            }
            if (dataGridView1.Rows[selectedRowIndex].Cells[26].Value != null)
            {
                pool3 = (dataGridView1.Rows[selectedRowIndex].Cells[26].Value).ToString();
            }
            if (dataGridView1.Rows[selectedRowIndex].Cells[27].Value != null)
            {
                worker3 = (dataGridView1.Rows[selectedRowIndex].Cells[27].Value).ToString();
            }

            // A worker with exactly one dot is cut to the part before it, so acct.192x168x1x10
            // refills as 'acct'. Names with no dot or with several dots are kept whole.
            string[] strings = worker1.Split('.');
            if (strings.Length == 2)
            {
                worker1 = strings[0];
            }
            string[] strings2 = worker2.Split('.');
            if (strings2.Length == 2)
            {
                worker2 = strings2[0];
            }
            string[] strings3 = worker3.Split('.');
            if (strings3.Length == 2)
            {
                worker3 = strings3[0];
            }
            textBox_pool1.Text = pool1;
            textBox_worker1.Text = worker1;
            textBox_pool2.Text = pool2;
            textBox_worker2.Text = worker2;
            textBox_pool3.Text = pool3;
            textBox_worker3.Text = worker3;



        }




        private void button_changeModels_Click(object sender, EventArgs e)
        {
            // Mode-only action: after confirmation, changeModel_Selected runs on a background
            // thread, and pools and workers are written back as read from the device.
            if (MessageBox.Show("【" + dataGridView1.SelectedCells.Count.ToString() + "台】请检查好模式，这里只改模式，不改矿池矿工\n确定修改吗？", "确定配置", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {


                var thread = new Thread(new ThreadStart(changeModel_Selected));
                thread.IsBackground = true;
                thread.Start();


            }
        }
        /// <summary>
        /// Follows the same coordinator pattern as SetPool_Selected, with its own counter pair, a
        /// 2000-thread maximum and an in-flight cap of 1000. It queues startSetPoolModel once per
        /// selected cell. GetcomboBox_chaoPing is called before the counters are reset.
        /// </summary>
        public void changeModel_Selected()
        {
            GetcomboBox_chaoPing(0, "");
            AntChangeModelTotalnum = 0;
            CurrAntChangeModelnum = 0;
            //scan按钮禁用
            SetButton_Scan_Enable(0, "禁用");
            //排序表格禁用
            SetdataGridViewColumnSort("禁用排序");
            //进度条
            DataGridViewSelectedCellCollection selectedCells = dataGridView1.SelectedCells;
            var iplength = selectedCells.Count;
            AntChangeModel_SetprogressBar(iplength, "");
            //开启扫描ip的线程

            for (int i = 0; i < selectedCells.Count; i++)
            {
                string nowIp = selectedCells[i].EditedFormattedValue.ToString();
                int rowIndex = selectedCells[i].RowIndex;
                string ip = dataGridView1.Rows[rowIndex].Cells[0].Value.ToString();
                ThreadEntry te = new ThreadEntry(i, ip, selectedCells.Count, rowIndex);
                //设置线程池 
                ThreadPool.SetMaxThreads(2000, 2000);
                ThreadPool.SetMinThreads(70, 70);
                //添加线程池队列
                ThreadPool.QueueUserWorkItem(new WaitCallback(startSetPoolModel), te);
                SetdataGridViewRow(rowIndex, 1, "准备改模式");
                Interlocked.Increment(ref CurrAntChangeModelnum);
                // Queuing continues only while 1000 or fewer jobs are in flight.
                while (CurrAntChangeModelnum > 1000) { }
            }
            while (AntChangeModelTotalnum != iplength) { }

            //scan按钮启用
            SetButton_Scan_Enable(0, "启用");
            //排序表格启用
            SetdataGridViewColumnSort("启用排序");
        }
        /// <summary>
        /// Runs the Ant mode change for one address, then updates the counters, row status and
        /// progress exactly as startSetPool does. Other device types are not tried.
        /// </summary>
        public void startSetPoolModel(object oj)
        {
            ThreadEntry curtE = oj as ThreadEntry;
            int iplength = curtE.iplength;

            int rowIndex = curtE.rowIndex;

            try
            {
                startSetAntPoolModel(curtE);
            }
            catch
            { }

            try
            {

                if (AntChangeModelTotalnum < iplength)
                {
                    Interlocked.Increment(ref AntChangeModelTotalnum);
                }
                Interlocked.Decrement(ref CurrAntChangeModelnum);
            }
            catch { }
            try
            {
                SetdataGridViewRow(rowIndex, 1, "已改模式");
                AntChangeModel_SetprogressBarValue(AntChangeModelTotalnum, AntChangeModelTotalnum.ToString() + "/" + iplength.ToString());
            }
            catch (Exception e)
            {

                Console.WriteLine(e.Message);

            }
        }

        /// <summary>
        /// Reads the device's Ant_S9 settings, changes only work_mode, and writes everything back.
        /// Here each button has its own code: normal 0, sleep 1, radioButton_digonghao 3,
        /// radioButton_chaoping 4. With none checked, or the mode box unticked, the value that was
        /// read is written back.
        /// </summary>
        public void startSetAntPoolModel(object oj)
        {
            ThreadEntry curtE = oj as ThreadEntry;
            string ip = curtE.ip;
            int rowIndex = curtE.rowIndex;
            try
            {
                Ant_S9 ant_S9 = new Ant_S9();
                MinePool minePool = ant_S9.GetPool(ip);
                minePool.comboBox_chaoPing = comboBox_chaoPingStr;

                string[] SplitIp = ip.Split('.');


                if (checkBox_Model.CheckState == CheckState.Checked)
                {
                    if (radioButton_normal.Checked)
                    {
                        minePool.work_mode = "0";
                    }
                    if (radioButton_sleep.Checked)
                    {
                        minePool.work_mode = "1";
                    }
                    if (radioButton_digonghao.Checked)
                    {
                        minePool.work_mode = "3";
                    }
                    if (radioButton_chaoping.Checked)
                    {
                        minePool.work_mode = "4";
                    }
                }
                ant_S9.SetPool(minePool);





            }
            catch
            {

            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // The current row's miner and the firmware chosen for upgrades.
            string ip = dataGridView1.CurrentRow.Cells[0].Value.ToString();
            string zipPath = textBox_gujianPath.Text;
            FirmwareUpgrade firmwareUpgrade = new FirmwareUpgrade();
            // The path is passed as typed, and no check that the file exists is made here.
            firmwareUpgrade.Update(ip, zipPath);
        }
        private string SubstringStr(string str, string strStart, string strEnd)
        {
            /// <summary>
            /// 获取两个字符串的中间内容
            /// </summary>
            /// <param name="str">总字符串</param>
            /// <param name="strStart">开始位置</param>
            /// <param name="strEnd">结束位置</param>
            /// <returns>返回str中strStart与strEnd中间的值</returns>

            int end, start;
            // Uses the first occurrence of each marker. For 'a[xy]b' with '[' and ']', end is 4
            // and start is 1 + 1 = 2, giving 'xy'. A missing start marker makes start equal to
            // strStart.Length - 1. A missing end marker, or an end before the start, makes
            // Substring throw.
            end = str.IndexOf(strEnd);
            start = str.IndexOf(strStart) + strStart.Length;

            return str.Substring(start, end - start);
        }
        public string GetMiddleValue(string str, string sta, string end)
        {
            //提取'('和')'之间的值
            Regex reg = new Regex(@"(?<=(" + sta + "))[.\\s\\S]*?(?=(" + end + "))", RegexOptions.Multiline | RegexOptions.Singleline);
            // sta and end are inserted into the pattern as regex text, so parentheses must be
            // passed escaped, as @"\(" and @"\)". The lookarounds leave the markers out, and the
            // lazy body stops at the first end marker: 'f(ab)(cd)' gives 'ab'. When nothing
            // matches, the result is an empty string.
            return reg.Match(str).Value;
        }

        //取字符串最后num位
        public string GetLastStr(string str, int num)
        {
            // Example: 'miner12345' with num 3 gives '345'. A string no longer than num comes back
            // whole. A negative num makes Substring throw.
            int count = 0;
            if (str.Length > num)
            {
                count = str.Length - num;
                str = str.Substring(count, num);
            }
            return str;
        }

        private void button_changeGoldModel_Click(object sender, EventArgs e)
        {
            // GoldShell power-mode action: after confirmation, SetGoldModel runs on a background
            // thread, and pool settings are not touched.
            if (MessageBox.Show("【" + dataGridView1.SelectedCells.Count.ToString() + "台】请检查好模式，这里只改金贝电源模式，不改矿池矿工\n确定修改吗？", "确定配置", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {


                var thread = new Thread(new ThreadStart(SetGoldModel));
                thread.IsBackground = true;
                thread.Start();


            }
        }
        /// <summary>
        /// Follows the same coordinator pattern for GoldShell power modes, with its own counter
        /// pair, a 150-thread maximum and an in-flight cap of 1000.
        /// </summary>
        public void SetGoldModel()
        {
            GoldChangeModelTotalnum = 0;
            CurrGoldChangeModelnum = 0;
            //scan按钮禁用
            SetButton_Scan_Enable(0, "禁用");
            //排序表格禁用
            SetdataGridViewColumnSort("禁用排序");
            //进度条
            DataGridViewSelectedCellCollection selectedCells = dataGridView1.SelectedCells;
            var iplength = selectedCells.Count;
            GoldChangeModel_SetprogressBar(iplength, "");
            //开启扫描ip的线程

            for (int i = 0; i < selectedCells.Count; i++)
            {
                string nowIp = selectedCells[i].EditedFormattedValue.ToString();
                int rowIndex = selectedCells[i].RowIndex;
                string ip = dataGridView1.Rows[rowIndex].Cells[0].Value.ToString();
                ThreadEntry te = new ThreadEntry(i, ip, selectedCells.Count, rowIndex);
                //设置线程池 
                ThreadPool.SetMaxThreads(150, 150);
                ThreadPool.SetMinThreads(70, 70);
                //添加线程池队列
                ThreadPool.QueueUserWorkItem(new WaitCallback(startSetGoldModel), te);
                SetdataGridViewRow(rowIndex, 1, "准备改模式");
                Interlocked.Increment(ref CurrGoldChangeModelnum);
                while (CurrGoldChangeModelnum > 1000) { }
            }
            while (GoldChangeModelTotalnum != iplength) { }

            //scan按钮启用
            SetButton_Scan_Enable(0, "启用");
            //排序表格启用
            SetdataGridViewColumnSort("启用排序");
        }

        /// <summary>
        /// Runs one GoldShell mode change, then updates the GoldShell counters, row status and
        /// progress exactly as the other job bodies do.
        /// </summary>
        public void startSetGoldModel(object oj)
        {
            ThreadEntry curtE = oj as ThreadEntry;
            int iplength = curtE.iplength;

            int rowIndex = curtE.rowIndex;

            try
            {
                startSetGoldShellModel(curtE);
            }
            catch
            { }

            try
            {

                if (GoldChangeModelTotalnum < iplength)
                {
                    Interlocked.Increment(ref GoldChangeModelTotalnum);
                }
                Interlocked.Decrement(ref CurrGoldChangeModelnum);
            }
            catch { }
            try
            {
                SetdataGridViewRow(rowIndex, 1, "已改模式");
                GoldChangeModel_SetprogressBarValue(GoldChangeModelTotalnum, GoldChangeModelTotalnum.ToString() + "/" + iplength.ToString());
            }
            catch (Exception e)
            {

                Console.WriteLine(e.Message);

            }
        }

        /// <summary>
        /// Sends at most one GoldShell mode command. Because of the else-if chain, only the first
        /// checked of radioButton_HighModel, radioButton_PingHengModel and radioButton_LowModel is
        /// used, and nothing is sent when checkBox_GoldModel is unticked. Errors are swallowed, and
        /// the caller still counts the job as finished.
        /// </summary>
        public void startSetGoldShellModel(object oj)
        {
            ThreadEntry curtE = oj as ThreadEntry;
            string ip = curtE.ip;
            try
            {
                autoRouteLogin.GoldShell goldShell = new autoRouteLogin.GoldShell();
                if (checkBox_GoldModel.CheckState == CheckState.Checked)
                {
                    if (radioButton_HighModel.Checked)
                    {
                        goldShell.HighModel(ip);
                    }
                    else if (radioButton_PingHengModel.Checked)
                    {
                        goldShell.PingHengModel(ip);
                    }
                    else if (radioButton_LowModel.Checked)
                    {
                        goldShell.LowModel(ip);
                    }
                }




            }
            catch
            {

            }
        }




    }







}
