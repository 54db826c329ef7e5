using autoRouteLogin;
using quaveDor.Communicator;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;

namespace quaveDor
{
    /// <summary>
    /// Form1's controls, the constructor, the run counters, the Invoke helpers that the worker
    /// threads write the window through, the whole-grid scan and the upgrade worker.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// The constructor sets this field, so it always refers to the most recently constructed
        /// Form1.
        /// </summary>
        public static Form1 form1;
        private System.ComponentModel.IContainer components = null;
        public Form2 form2;
        public Form3 form3;
        public WebServer webServer;
        // Read from comboBox_chaoPing by GetcomboBox_chaoPing before the mode jobs copy it.
        public string comboBox_chaoPingStr = "";
        // Browser drivers that the merge upgrades start, closed again when the window closes.
        public ConcurrentBag<IWebDriver> iWebDriverList = new ConcurrentBag<IWebDriver>();
        /// <summary>
        /// ConcurrentBag lets several upgrade workers add drivers and services at the same time
        /// without taking a lock.
        /// </summary>
        public ConcurrentBag<ChromeDriverService> driverServiceList = new ConcurrentBag<ChromeDriverService>();

        // Counters shown under the grid.
        public int banCount, minerCount, tempHighCount, powerCount, fanCount, zhengchang, pingbutong;
        // For each run: how many jobs have finished (Total) and how many are in flight (Curr). The
        // waiting loops read them from another thread, hence volatile.
        public volatile int ScanTotalnum, CurrScannum;
        public volatile int ScanSelectedTotalnum, CurrScanSelectednum;
        public volatile int RebootTotalnum, CurrRebootnum;
        public volatile int SetPoolTotalnum, CurrSetPoolnum;
        public volatile int UpdateTotalnum, CurrUpdatenum;
        public volatile int AntChangeModelTotalnum, CurrAntChangeModelnum;
        public volatile int GoldChangeModelTotalnum, CurrGoldChangeModelnum;
        public int BlinkTotalnum, CurrBlinknum;
        // Getinfo and ScanGetinfo both change ScanTotalnum, each after reading it.
        private readonly object scanTotalLock = new object();

        // Controls that InitializeComponent (Form1.Designer.cs) creates.
        public DataGridViewTextBoxColumn SN码;
        public DataGridViewTextBoxColumn GJversion;
        public DataGridViewTextBoxColumn ant_hwv;
        public DataGridViewTextBoxColumn bad_chip_Position1;
        public DataGridViewTextBoxColumn bad_chip_Position2;
        public DataGridViewTextBoxColumn bad_chip_Position3;
        public DataGridViewTextBoxColumn blink;
        public Button button2;
        public Button button_ConfigureIp;
        public Button button_RestartSelected;
        public Button button_Scan_Selected;
        public Button button_add;
        public Button button_blinkLiang;
        public Button button_build;
        public Button button_changeGoldHash;
        public Button button_changeGoldModel;
        public Button button_changeModels;
        public Button button_del;
        public Button button_exportExcel;
        public Button button_fillUp;
        public Button button_scan;
        public Button button_selcet_zhibao;
        public Button button_select;
        public Button button_set_select;
        public Button button_update;
        public Button button_webServer;
        public DataGridViewTextBoxColumn cgminer_version;
        public DataGridViewTextBoxColumn chain_acs1;
        public DataGridViewTextBoxColumn chain_acs2;
        public DataGridViewTextBoxColumn chain_acs3;
        public CheckBox checkBox1;
        public CheckBox checkBox_GoldModel;
        public CheckBox checkBox_Model;
        public CheckBox checkBox_OnlySuccess;
        public CheckBox checkBox_baoliupeizhi;
        public CheckBox checkBox_hashModel;
        public CheckBox checkBox_pool1;
        public CheckBox checkBox_pool2;
        public CheckBox checkBox_pool3;
        public CheckBox checkBox_textbox1;
        public CheckedListBox checkedListBox1;
        public ComboBox comboBox_chaoPing;
        public DataGridView dataGridView1;
        public DataGridViewTextBoxColumn dnsservers;
        public DataGridViewTextBoxColumn fan1;
        public DataGridViewTextBoxColumn fan2;
        public DataGridViewTextBoxColumn fan3;
        public DataGridViewTextBoxColumn fan4;
        public DataGridViewTextBoxColumn fault_code;
        public DataGridViewTextBoxColumn frequency1;
        public DataGridViewTextBoxColumn frequency2;
        public DataGridViewTextBoxColumn frequency3;
        public DataGridViewTextBoxColumn gateway;
        public DataGridViewTextBoxColumn hash;
        public DataGridViewTextBoxColumn hash_avg;
        public DataGridViewTextBoxColumn highestTemperature;
        public DataGridViewTextBoxColumn ip;
        public DataGridViewTextBoxColumn ipstate;
        public Label label1;
        public Label label10;
        public Label label11;
        public Label label12;
        public Label label13;
        public Label label14;
        public Label label15;
        public Label label16;
        public Label label17;
        public Label label18;
        public Label label19;
        public Label label2;
        public Label label20;
        public Label label3;
        public Label label4;
        public Label label5;
        public Label label6;
        public Label label7;
        public Label label8;
        public Label label9;
        public Label label_AntChangeModelState;
        public Label label_BlinkState;
        public Label label_GoldChangeModelState;
        public Label label_PowerNum;
        public Label label_Reboot;
        public Label label_Scan;
        public Label label_ScanSelected;
        public Label label_SetPool;
        public Label label_TempHighNum;
        public Label label_banNum;
        public Label label_fanNum;
        public Label label_minerNum;
        public Label label_pingbutong;
        public Label label_updateState;
        public Label label_zhengchang;
        public DataGridViewTextBoxColumn macaddr;
        public DataGridViewTextBoxColumn model;
        public DataGridViewTextBoxColumn netmask;
        public Panel panel1;
        public Panel panel2;
        public Panel panel3;
        public Panel panel4;
        public Panel panel5;
        public Panel panel6;
        public Panel panel7;
        public Panel panel8;
        public DataGridViewTextBoxColumn pool1;
        public DataGridViewTextBoxColumn pool2;
        public DataGridViewTextBoxColumn pool3;
        public DataGridViewTextBoxColumn pool_protect;
        public DataGridViewTextBoxColumn pool_protect_enable;
        public ProgressBar progressBar_AntChangeModel;
        public ProgressBar progressBar_Blink;
        public ProgressBar progressBar_GoldChangeModel;
        public ProgressBar progressBar_Reboot;
        public ProgressBar progressBar_Scan;
        public ProgressBar progressBar_ScanSelected;
        public ProgressBar progressBar_SetPool;
        public ProgressBar progressBar_update;
        public RadioButton radioButton_BlinkLiang;
        public RadioButton radioButton_BlinkMie;
        public RadioButton radioButton_ERG;
        public RadioButton radioButton_HNS;
        public RadioButton radioButton_HighModel;
        public RadioButton radioButton_LowModel;
        public RadioButton radioButton_PingHengModel;
        public RadioButton radioButton_SC;
        public RadioButton radioButton_chaoping;
        public RadioButton radioButton_clear1;
        public RadioButton radioButton_clear2;
        public RadioButton radioButton_clear3;
        public RadioButton radioButton_digonghao;
        public RadioButton radioButton_ip1;
        public RadioButton radioButton_ip2;
        public RadioButton radioButton_ip3;
        public RadioButton radioButton_nochange1;
        public RadioButton radioButton_nochange2;
        public RadioButton radioButton_nochange3;
        public RadioButton radioButton_normal;
        public RadioButton radioButton_other;
        public RadioButton radioButton_sleep;
        public DataGridViewTextBoxColumn runtime;
        public DataGridViewTextBoxColumn sisc1;
        public DataGridViewTextBoxColumn sisc2;
        public DataGridViewTextBoxColumn sisc3;
        public DataGridViewTextBoxColumn state;
        public DataGridViewTextBoxColumn temperature1;
        public DataGridViewTextBoxColumn temperature2;
        public DataGridViewTextBoxColumn temperature3;
        public TextBox textBox1;
        public TextBox textBox_Update;
        public TextBox textBox_coinORhash;
        public TextBox textBox_gujianPath;
        public TextBox textBox_kuaisupipei1;
        public TextBox textBox_kuaisupipei2;
        public TextBox textBox_kuaisupipei4;
        public TextBox textBox_password1;
        public TextBox textBox_password2;
        public TextBox textBox_password3;
        public TextBox textBox_pool1;
        public TextBox textBox_pool2;
        public TextBox textBox_pool3;
        public TextBox textBox_worker1;
        public TextBox textBox_worker2;
        public TextBox textBox_worker3;
        public DataGridViewTextBoxColumn worker1;
        public DataGridViewTextBoxColumn worker2;
        public DataGridViewTextBoxColumn worker3;
        public DataGridViewTextBoxColumn workmodel;
        /// <summary>
        /// form1 is assigned before InitializeComponent, so anything reached while the controls or
        /// the settings are being built can already use Form1.form1. The settings are read after
        /// InitializeComponent, when the controls exist. The web server is started last and is
        /// given this form.
        /// </summary>
        public Form1()
        {
            form1 = this;
            InitializeComponent();
            new SettingsClass().ReadTheConfig();
            webServer = new WebServer(this);
            webServer.Start();
        }

        /// <summary>
        /// Worker threads use this to write one grid cell, given as a row index and a column index.
        /// </summary>
        public void SetdataGridViewRow(int row, int cell, string recvStr)
        {
            // Every helper below follows this pattern. Off the UI thread, it calls itself again
            // through Invoke and returns, so the body only runs on the UI thread. Invoke is
            // synchronous, so the worker waits until the control has been updated.
            if (InvokeRequired)
            {
                Invoke(new SetdataGridViewRow_delegate(SetdataGridViewRow), row, cell, recvStr);
                return;
            }
            // row and cell are not checked. An index outside the grid throws on the UI thread, and
            // Invoke rethrows the exception in the calling worker, where the caller's own
            // try/catch sees it.
            dataGridView1.Rows[row].Cells[cell].Value = recvStr;
        }

        public void AdddataGridViewRow(int count)
        {
            if (InvokeRequired)
            {
                Invoke(new AdddataGridViewRow_delegate(AdddataGridViewRow), count);
                return;
            }
            // Rows.Add(int) rejects a count below 1, so zero or a negative count does nothing.
            if (count > 0)
            {
                dataGridView1.Rows.Add(count);
            }
        }

        public void SetdataGridViewColumnSort(string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new SetdataGridViewColumnSort_delegate(SetdataGridViewColumnSort), recvStr);
                return;
            }
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                // Only the exact text "禁用排序" turns sorting off; "启用排序" or any other text sets
                // every column back to Automatic. Sorting is turned off during a scan because the
                // workers address rows by index, and a re-sort would move rows under them.
                column.SortMode = recvStr == "禁用排序" ? DataGridViewColumnSortMode.NotSortable : DataGridViewColumnSortMode.Automatic;
            }
        }

        /// <summary>
        /// "禁用" turns off, anything else turns on, the buttons that start a run over the grid.
        /// </summary>
        public void SetButton_Scan_Enable(int btn, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new SetButton_Scan_Enable_delegate(SetButton_Scan_Enable), btn, recvStr);
                return;
            }
            bool enable = recvStr != "禁用";
            // button_update, button_add and button_del are not in this list and keep whatever
            // state they have.
            foreach (Button button in new Button[] { button_scan, button_Scan_Selected, button_RestartSelected, button_set_select, button_changeModels,
                button_changeGoldModel, button_changeGoldHash, button_blinkLiang, button_build, button_selcet_zhibao })
            {
                button.Enabled = enable;
            }
        }

        public void SetButton_Update(int btn, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new SetButton_Update_delegate(SetButton_Update), btn, recvStr);
                return;
            }
            // Only the caption changes; the button's Enabled state is left as it is.
            button_update.Text = recvStr;
        }

        public void GetcomboBox_chaoPing(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new GetcomboBox_chaoPing_delegate(GetcomboBox_chaoPing), i, recvStr);
                return;
            }
            // The worker cannot read the combo box itself. Invoke waits for this copy, so
            // comboBox_chaoPingStr holds the current text as soon as the call returns.
            comboBox_chaoPingStr = comboBox_chaoPing.Text;
        }

        public void Scan_SetprogressBar(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new Scan_SetprogressBar_delegate(Scan_SetprogressBar), i, recvStr);
                return;
            }
            // Sets the range of the scan bar. Later Value calls must stay between 0 and this
            // number.
            progressBar_Scan.Maximum = i;
            label_Scan.Text = recvStr;
        }

        public void Scan_SetprogressBarValue(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new Scan_SetprogressBarValue_delegate(Scan_SetprogressBarValue), i, recvStr);
                return;
            }
            // ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum..Maximum, and
            // Invoke passes that exception back to the caller. The same rule holds for every
            // *_SetprogressBarValue helper below.
            progressBar_Scan.Value = i;
            label_Scan.Text = recvStr;
        }

        public void ScanSelected_SetprogressBar(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new ScanSelected_SetprogressBar_delegate(ScanSelected_SetprogressBar), i, recvStr);
                return;
            }
            progressBar_ScanSelected.Maximum = i;
            label_ScanSelected.Text = recvStr;
        }

        public void ScanSelected_SetprogressBarValue(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new ScanSelected_SetprogressBarValue_delegate(ScanSelected_SetprogressBarValue), i, recvStr);
                return;
            }
            progressBar_ScanSelected.Value = i;
            label_ScanSelected.Text = recvStr;
        }

        public void SetPool_SetprogressBar(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new SetPool_SetprogressBar_delegate(SetPool_SetprogressBar), i, recvStr);
                return;
            }
            progressBar_SetPool.Maximum = i;
            label_SetPool.Text = recvStr;
        }

        public void SetPool_SetprogressBarValue(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new SetPool_SetprogressBarValue_delegate(SetPool_SetprogressBarValue), i, recvStr);
                return;
            }
            progressBar_SetPool.Value = i;
            label_SetPool.Text = recvStr;
        }

        public void Reboot_SetprogressBar(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new Reboot_SetprogressBar_delegate(Reboot_SetprogressBar), i, recvStr);
                return;
            }
            progressBar_Reboot.Maximum = i;
            label_Reboot.Text = recvStr;
        }

        public void Reboot_SetprogressBarValue(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new Reboot_SetprogressBarValue_delegate(Reboot_SetprogressBarValue), i, recvStr);
                return;
            }
            progressBar_Reboot.Value = i;
            label_Reboot.Text = recvStr;
        }

        public void AntChangeModel_SetprogressBar(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new AntChangeModel_SetprogressBar_delegate(AntChangeModel_SetprogressBar), i, recvStr);
                return;
            }
            progressBar_AntChangeModel.Maximum = i;
            label_AntChangeModelState.Text = recvStr;
        }

        public void AntChangeModel_SetprogressBarValue(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new AntChangeModel_SetprogressBarValue_delegate(AntChangeModel_SetprogressBarValue), i, recvStr);
                return;
            }
            progressBar_AntChangeModel.Value = i;
            label_AntChangeModelState.Text = recvStr;
        }

        public void GoldChangeModel_SetprogressBar(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new GoldChangeModel_SetprogressBar_delegate(GoldChangeModel_SetprogressBar), i, recvStr);
                return;
            }
            progressBar_GoldChangeModel.Maximum = i;
            label_GoldChangeModelState.Text = recvStr;
        }

        public void GoldChangeModel_SetprogressBarValue(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new GoldChangeModel_SetprogressBarValue_delegate(GoldChangeModel_SetprogressBarValue), i, recvStr);
                return;
            }
            progressBar_GoldChangeModel.Value = i;
            label_GoldChangeModelState.Text = recvStr;
        }

        public void Blink_SetprogressBar(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new Blink_SetprogressBar_delegate(Blink_SetprogressBar), i, recvStr);
                return;
            }
            progressBar_Blink.Maximum = i;
            label_BlinkState.Text = recvStr;
        }

        public void Blink_SetprogressBarValue(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new Blink_SetprogressBarValue_delegate(Blink_SetprogressBarValue), i, recvStr);
                return;
            }
            progressBar_Blink.Value = i;
            label_BlinkState.Text = recvStr;
        }

        public void Update_SetprogressBar(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new Update_SetprogressBar_delegate(Update_SetprogressBar), i, recvStr);
                return;
            }
            progressBar_update.Maximum = i;
            label_updateState.Text = recvStr;
        }

        public void Update_SetprogressBarValue(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new Update_SetprogressBarValue_delegate(Update_SetprogressBarValue), i, recvStr);
                return;
            }
            progressBar_update.Value = i;
            label_updateState.Text = recvStr;
        }

        public void SetLabelText_banNum(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new SetLabelText_banNum_delegate(SetLabelText_banNum), i, recvStr);
                return;
            }
            label_banNum.Text = recvStr;
        }

        public void SetLabelText_minerNum(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new SetLabelText_minerNum_delegate(SetLabelText_minerNum), i, recvStr);
                return;
            }
            label_minerNum.Text = recvStr;
        }

        public void SetLabel_TempHighNum(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new SetLabel_TempHighNum_delegate(SetLabel_TempHighNum), i, recvStr);
                return;
            }
            label_TempHighNum.Text = recvStr;
        }

        public void SetLabel_PowerNum(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new SetLabel_PowerNum_delegate(SetLabel_PowerNum), i, recvStr);
                return;
            }
            label_PowerNum.Text = recvStr;
        }

        public void SetLabel_fanNum(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new SetLabel_fanNum_delegate(SetLabel_fanNum), i, recvStr);
                return;
            }
            label_fanNum.Text = recvStr;
        }

        public void SetLabel_zhengchang(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new SetLabel_zhengchang_delegate(SetLabel_zhengchang), i, recvStr);
                return;
            }
            label_zhengchang.Text = recvStr;
        }

        public void SetLabel_pingbutong(int i, string recvStr)
        {
            if (InvokeRequired)
            {
                Invoke(new SetLabel_pingbutong_delegate(SetLabel_pingbutong), i, recvStr);
                return;
            }
            label_pingbutong.Text = recvStr;
        }

        //扫描全部
        private void button_scan_Click(object sender, EventArgs e)
        {
            // The counters are reset here, before the thread starts, so the labels for this run
            // count from zero. Scan itself resets only ScanTotalnum and CurrScannum, so calling
            // Scan from elsewhere adds to the previous totals.
            banCount = 0;
            minerCount = 0;
            tempHighCount = 0;
            powerCount = 0;
            fanCount = 0;
            ScanTotalnum = 0;
            zhengchang = 0;
            pingbutong = 0;
            Thread myThread = new Thread(new ThreadStart(Scan));
            // As a background thread, the scan does not keep the process alive after the window
            // closes.
            myThread.IsBackground = true;
            myThread.Start();
        }

        /// <summary>
        /// Scans every row of the grid, as Scan_Selected does for the selected cells.
        /// </summary>
        public void Scan()
        {
            // Both run counters start at zero. The wait at the end compares ScanTotalnum with this
            // run's row count.
            ScanTotalnum = 0;
            CurrScannum = 0;
            SetButton_Scan_Enable(0, "禁用");
            // Sorting stays off until every job has been queued and the final wait ends, because
            // each job holds a fixed row index.
            SetdataGridViewColumnSort("禁用排序");
            // The row count is read once. Rows added during the run are not scanned, and the final
            // wait expects exactly this many.
            int length = dataGridView1.Rows.Count;
            Scan_SetprogressBar(length, "");
            for (int I = 0; I < length; I++)
            {
                // Column 0 holds the address that is probed.
                string ip = dataGridView1.Rows[I].Cells[0].Value.ToString();
                SetdataGridViewRow(I, 1, "正在扫描");
                // Only columns 2 to 35 are cleared. Columns above 35 keep the previous scan's
                // values until a probe writes them again.
                for (int cell = 2; cell <= 35; cell++)
                {
                    SetdataGridViewRow(I, cell, "");
                }
                ThreadEntry threadEntry = new ThreadEntry(I, ip, length, I);
                // The minimum of 70 lets the pool start up to 70 workers at once without its usual
                // slow thread injection. This matters because each job waits on network timeouts.
                ThreadPool.SetMaxThreads(1000, 1000);
                ThreadPool.SetMinThreads(70, 70);
                ThreadPool.QueueUserWorkItem(new WaitCallback(ScanGetinfo), threadEntry);
                // CurrScannum counts queued jobs that have not yet lowered it. The empty loop
                // spins without sleeping until it falls to 250 or below, so at most 251 jobs are
                // outstanding. The loop depends on finishing jobs decrementing the counter.
                Interlocked.Increment(ref CurrScannum);
                while (CurrScannum > 250)
                {
                }
            }
            // The test is exact equality with length. With an empty grid, length and ScanTotalnum
            // are both 0, so the wait ends at once.
            while (ScanTotalnum != length)
            {
            }
            // The buttons and sorting are restored only after the wait, so no second run can start
            // over the same rows while one is in progress.
            SetButton_Scan_Enable(0, "启用");
            SetdataGridViewColumnSort("启用排序");
        }

        /// <summary>
        /// Upgrades one miner: a merge firmware through the browser (UpdateThroughBrowser), any
        /// other through FirmwareUpgrade; then counts the job done as ScanGetinfo does for scans.
        /// </summary>
        public void startUpdate(object param)
        {
            ThreadEntry th = param as ThreadEntry;
            int iplength = th.iplength;
            try
            {
                // The choice depends on the file name alone and is case-sensitive.
                // Path.GetFileName returns null for a null path, and Contains then throws, which
                // the catch below reports as a failed upgrade.
                if (Path.GetFileName(th.filePath).Contains("merge"))
                {
                    UpdateThroughBrowser(param);
                }
                else
                {
                    SetdataGridViewRow(th.rowIndex, 1, "升级中...");
                    new FirmwareUpgrade().Update(th.ip, th.filePath);
                    SetdataGridViewRow(th.rowIndex, 1, "升级完成!");
                }
            }
            catch (Exception ex)
            {
                // Any exception from either path ends up in the row's status cell, with its
                // message appended.
                SetdataGridViewRow(th.rowIndex, 1, "升级失败！" + ex.Message);
            }
            // The counters and the progress bar are updated in separate try blocks, so a failure
            // in one still lets the other run, whatever the outcome of the upgrade.
            try
            {
                // UpdateTotalnum counts finished jobs and is only raised while below iplength,
                // which keeps it within the bar's Maximum.
                if (UpdateTotalnum < iplength)
                {
                    Interlocked.Increment(ref UpdateTotalnum);
                }
                // The in-flight count is lowered for success and failure alike.
                Interlocked.Decrement(ref CurrUpdatenum);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            try
            {
                // With 3 of 10 jobs done, this shows "3/10".
                Update_SetprogressBarValue(UpdateTotalnum, UpdateTotalnum.ToString() + "/" + iplength.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// POSTs data to url and returns the answer's body.
        /// </summary>
        public string Post(string url, string data)
        {
            // ServicePointManager is process-wide, so this callback applies to every HTTPS request
            // made afterwards in the process, not only to this Post.
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(shenma.CheckValidationResult);
            // The request and the reads of the answer both time out after 10000 ms.
            HttpItem item = new HttpItem()
            {
                URL = url,
                Method = "POST",
                Timeout = 10000,
                ReadWriteTimeout = 10000,
                ContentType = "application/x-www-form-urlencoded",
                Postdata = data,
                ResultType = ResultType.String
            };
            return new HttpHelper().GetHtml(item).Html;
        }
    }
}
