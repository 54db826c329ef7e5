/*
 * Scans one network device, fills one grid row with what it reports, and then updates the shared
 * tallies shown in the labels. The first probe reads several HTTP endpoints: system info, the pool
 * lookup, a log, a summary page and a stats page. It turns markers in the log and summary into a
 * comma-joined fault text, and takes the model, rates, fans, chain figures and temperatures from
 * the stats JSON. If the log, summary or LED-status request throws, control falls to two probe
 * classes from autoRouteLogin, and a ping decides the status when the second of them throws. At
 * the end the fault text and status string raise counters through Interlocked, and column 1
 * receives the final status.
 */
using quaveDor.Communicator;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrareMex.Mine.Kernel.Communicator;
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace quaveDor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Called once per scanned address with a ThreadEntry holding the IP, its scan index and
        /// its grid row. Its only await is inside the fallback branch, so up to that point it runs
        /// synchronously on whichever thread called it. Being async void, the caller cannot await
        /// it or observe its exceptions.
        /// </summary>
        public async void Getinfo(object param)
        {
            string ip = "";
            int i = 0;
            int rowIndex = 0;
            // The as-cast yields null when param is not a ThreadEntry, and reading ip then throws
            // before any try block is entered.
            ThreadEntry threadEntry = param as ThreadEntry;
            ip = threadEntry.ip;
            i = threadEntry.i;
            rowIndex = threadEntry.rowIndex;
            // ScanTotalnum only grows: it becomes i + 1 unless it is already larger. With i = 9
            // and ScanTotalnum = 5 it becomes 10; with ScanTotalnum = 12 it stays 12. The lock
            // keeps concurrent scans from interleaving this read-compare-write.
            lock (scanTotalLock)
            {
                if (!(ScanTotalnum > i))
                {
                    ScanTotalnum = i + 1;
                }
            }
            // info is the status text written to column 1 at the very end. Successful requests in
            // the first probe set it to the normal text, the fallback branch clears it, and the
            // ping result or the probe results then decide it again.
            string info = "";
            string Antmodel = "";
            // fault_code collects every fault label for column 7. Most appends first add a comma
            // when it is already non-empty, so two faults read as "A,B". A few branches prefix
            // instead, or append without a separator.
            string fault_code = "";
            try
            {
                // Column 1 shows which probe stage is running until the final status overwrites
                // it.
                SetdataGridViewRow(rowIndex, 1, "扫描AntMiner");
                string str = "";
                dynamic JsonObject = null;
              
                string gujian = "";
                byte[] bytes;

                // A failure anywhere in this block is only printed. The scan still goes on to the
                // pool lookup, and the columns that had not been written yet stay unset.
                try
                {
                    // This client uses a Timeout of 2000, while the later log and stats clients
                    // use 4000.
                    WebClientEx client = new WebClientEx();
                    client.Timeout = 2000;
                    client.Credentials = new NetworkCredential("root", "root");
                    bytes = client.DownloadData("http://" + ip + "/cgi-bin/get_system_info.cgi");
                    str = Encoding.GetEncoding("gb2312").GetString(bytes);
                    info = "正常";

                    // JsonObject is dynamic, so each field access below resolves at run time. A
                    // field that is absent makes the ToString call throw.
                    JsonObject = JsonConvert.DeserializeObject(str);

                    string SNstr = "";
                    try
                    {
                        // The serial field is optional: if it is missing, the empty catch leaves
                        // SNstr empty, and column 42 then receives an empty string.
                        SNstr = JsonObject.serinum.ToString();
                    }
                    catch(Exception e)
                    {
                    }

                    try
                    {
                        gujian = JsonObject.system_filesystem_version.ToString();

                    }
                    catch(Exception e)
                    {
                    }

                    // Reformats a six-token, space-separated version string into year.month.day.
                    // For tokens "w Mar d t z y" the result is "y.03.d": token 5 comes first, then
                    // the month number, then token 2. Any other token count leaves gujian exactly
                    // as the device sent it.
                    string[] gujianSplit = gujian.Split(' ');
                    if (gujianSplit.Length == 6)
                    {
                        string yue = "";
                        // Each month abbreviation is tested separately against token 1. An
                        // unrecognised abbreviation leaves yue empty, so the result becomes
                        // "y..d".
                        if (gujianSplit[1] == "Jan")
                        {
                            yue = "01";
                        }

                        if (gujianSplit[1] == "Feb")
                        {
                            yue = "02";
                        }
                        if (gujianSplit[1] == "Mar")
                        {
                            yue = "03";
                        }

                        if (gujianSplit[1] == "Apr")
                        {
                            yue = "04";
                        }
                        if (gujianSplit[1] == "May")
                        {
                            yue = "05";
                        }

                        if (gujianSplit[1] == "Jun")
                        {
                            yue = "06";
                        }
                        if (gujianSplit[1] == "Jul")
                        {
                            yue = "07";
                        }

                        if (gujianSplit[1] == "Aug")
                        {
                            yue = "08";
                        }
                        if (gujianSplit[1] == "Sep")
                        {
                            yue = "09";
                        }

                        if (gujianSplit[1] == "Oct")
                        {
                            yue = "10";
                        }
                        if (gujianSplit[1] == "Nov")
                        {
                            yue = "11";
                        }

                        if (gujianSplit[1] == "Dec")
                        {
                            yue = "12";
                        }
                        // Uses token 5 as the year, the mapped month, and token 2 as the day. The
                        // tokens themselves are not checked to be numeric.
                        gujian = gujianSplit[5] + "." + yue + "." + gujianSplit[2];
                    }
                    string system_kernel_version = "";

                    // Unlike the serial and version fields, these fields have no guard. A missing
                    // one throws, and the remaining columns of this block, including the SN in
                    // column 42, are skipped.
                    system_kernel_version = JsonObject.system_kernel_version.ToString();
                    Antmodel = JsonObject.minertype.ToString();

                    // Columns 28 and 29 hold the two version strings; 31 to 35 hold MAC, network
                    // type, netmask, gateway and DNS.
                    SetdataGridViewRow(rowIndex, 28, gujian);
                    SetdataGridViewRow(rowIndex, 29, system_kernel_version);
                    SetdataGridViewRow(rowIndex, 31, JsonObject.macaddr.ToString());
                    SetdataGridViewRow(rowIndex, 32, JsonObject.nettype.ToString());
                    SetdataGridViewRow(rowIndex, 33, JsonObject.netmask.ToString());
                    SetdataGridViewRow(rowIndex, 34, JsonObject.gateway.ToString());
                    SetdataGridViewRow(rowIndex, 35, JsonObject.dnsservers.ToString());

                    SetdataGridViewRow(rowIndex, 42, SNstr);//SN
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }

                // A default MinePool is created first, so that minePool still refers to an object
                // when GetPool throws. The work-mode block below then reads its fields from this
                // default instance.
                Communicator.MinePool minePool = new Communicator.MinePool();
                try
                {
                    // Columns 22 to 27 receive the three pool URLs and worker names in pairs:
                    // pool1/worker1, pool2/worker2, pool3/worker3.
                    minePool = new Ant_S9().GetPool(ip) ;
                    SetdataGridViewRow(rowIndex, 22, minePool.pool1);
                    SetdataGridViewRow(rowIndex, 23, minePool.worker1);
                    SetdataGridViewRow(rowIndex, 24, minePool.pool2);
                    SetdataGridViewRow(rowIndex, 25, minePool.worker2);
                    SetdataGridViewRow(rowIndex, 26, minePool.pool3);
                    SetdataGridViewRow(rowIndex, 27, minePool.worker3);
                    // Checks whether worker1's suffix spells the device's own IP. The part after
                    // the single dot is split on '_', else 'x', else 'X', and the four pieces are
                    // compared with the four IP parts. Only a mismatch marks the worker cell red.
                    if (minePool.worker1 != null)
                    {
                        string[] vs = minePool.worker1.Split('.');
                        if (vs.Length == 2)
                        {
                            // vs1 starts as a two-item copy of vs. When the suffix contains none
                            // of the three separators, vs1 keeps length 2 and the comparison below
                            // is skipped.
                            string[] vs1 = vs.ToArray();
                            if (vs[1].IndexOf('_') > -1)
                            {

                                vs1 = vs[1].Split('_');
                            }
                            else if (vs[1].IndexOf('x') > -1)
                            {

                                vs1 = vs[1].Split('x');
                            }
                            else if (vs[1].IndexOf('X') > -1)
                            {

                                vs1 = vs[1].Split('X');
                            }
                            string[] ipsplit = ip.Split('.');
                            // The first three parts are compared as exact strings. The last part
                            // goes through Convert.ToInt32 first, so a suffix ending "007" matches
                            // an IP whose last part is 7. A non-numeric last piece throws, and the
                            // catch below only prints it.
                            if (vs1.Length == 4 && ipsplit.Length==4)
                            {
                                if (!(ipsplit[0].Equals(vs1[0]) && ipsplit[1].Equals(vs1[1]) && ipsplit[2].Equals(vs1[2])) || !(ipsplit[3].Equals(Convert.ToInt32(vs1[3]).ToString())))
                                {
                                    // Column 23 is worker1's column; a red foreground flags a
                                    // worker name whose suffix names a different address. The cell
                                    // style is set directly on dataGridView1 rather than through
                                    // SetdataGridViewRow.
                                    DataGridViewCell cell = dataGridView1.Rows[rowIndex].Cells[23];
                                    cell.Style.ForeColor = Color.Red;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

                // workModeCode, workMode and autoTune are filled from minePool inside a try whose
                // catch is empty. If reading minePool throws, column 3 is not written here, and
                // workMode keeps whatever it held at that point.
                string workModeCode = "";
                string workMode = "";
                string autoTune = "";
                try
                {
                    // Maps work_mode to a label: "0" normal, "1" or "254" sleep, "3" low power,
                    // "4" auto-tune followed by the autoTune text. Any other value leaves workMode
                    // empty, apart from the exHashrate suffix.
                    workModeCode = minePool.work_mode;
                    if (workModeCode != null)
                    {
                        if (workModeCode.Equals("0"))
                        {
                            workMode = "Normal正常模式";
                        }
                        else if (workModeCode.Equals("1") || workModeCode.Equals("254"))
                        {
                            workMode = "Sleep睡眠模式";
                        }
                        else if (workModeCode.Equals("3"))
                        {
                            workMode = "低功耗模式";
                        }
                        else if (workModeCode.Equals("4"))
                        {
                            workMode = "自动扫频模式 ";
                            autoTune = minePool.autoTune;
                            workMode = workMode + autoTune;
                        }
                    }

                    // The extra hashrate text is appended after a space whatever the mode. With an
                    // unknown mode, workMode therefore begins with that space.
                    if(minePool.bitmainExHashrate!=null)
                    {
                        workMode = workMode + " "+minePool.bitmainExHashrate;
                    }
                    // Column 3 is written here and again after each stats entry, both times with
                    // this same workMode text.
                    SetdataGridViewRow(rowIndex, 3, workMode);
                    

                }
                catch (Exception e)
                {
                }

                // Everything from here to the pool-protect block forms one try. An exception that
                // no nested try catches, such as a failed log, summary or LED-status request,
                // abandons the first probe and runs the fallback probes instead.
                try
                {
                    string strLog = "";
                    // client4 is reused for the log, summary, LED-status and pool-protect
                    // requests, all with a Timeout of 4000.
                    WebClientEx client4 = new WebClientEx();
                    client4.Timeout = 4000;
                    client4.Credentials = new NetworkCredential("root", "root");
                    bytes = client4.DownloadData("http://" + ip + "/cgi-bin/log.cgi");
                    strLog = Encoding.GetEncoding("gb2312").GetString(bytes);


                    // Every marker test in this section searches the whole log text with IndexOf.
                    // A marker anywhere in the log counts, however old that part of the log is,
                    // and each marker adds its label at most once.
                    if (strLog.IndexOf("ERROR_SOC_INIT") > -1)
                    {
                        if (fault_code != "")
                        {
                            fault_code = fault_code + ",";
                        }

                        // "INIT" is appended first; the per-chain details below are added after it
                        // with a leading space instead of a comma.
                        fault_code = fault_code + "INIT";
                        
                        //部分芯片掉线
                        if (strLog.IndexOf("Chain 0 only find") > -1)
                        {
                            // For chain 0, this takes the log text that SubstringStr cuts between
                            // "start up min temp" and "Chain 0 only find ", then splits it into
                            // lines. The chain-1 and chain-2 blocks use the same scheme with their
                            // own end markers, which lack the trailing space.
                            string ChainStr = SubstringStr(strLog, "start up min temp", "Chain 0 only find ").Trim() ;
                            string[] ChainStrSplit =ChainStr.Split('\r', '\n');
                            string chainNum1 = "";
                            string chainNum2 = "";
                            string chainNum3 = "";
                            // Lines that name Chain[0] together with "times 0", "times 1" or
                            // "times 2" fill the three counts from the text between ": find " and
                            // " asic,". A later matching line overwrites an earlier one, and a
                            // count that is never found stays empty.
                            for (int j = 0; j < ChainStrSplit.Length; j++)
                            {
                                if (ChainStrSplit[j].Contains("Chain[0]") && ChainStrSplit[j].Contains("times 0"))
                                {
                                    chainNum1 = SubstringStr(ChainStrSplit[j], ": find ", " asic,").Trim();
                                }
                                if (ChainStrSplit[j].Contains("Chain[0]") && ChainStrSplit[j].Contains("times 1"))
                                {
                                    chainNum2 = SubstringStr(ChainStrSplit[j], ": find ", " asic,").Trim();
                                }
                                if (ChainStrSplit[j].Contains("Chain[0]") && ChainStrSplit[j].Contains("times 2"))
                                {
                                    chainNum3 = SubstringStr(ChainStrSplit[j], ": find ", " asic,").Trim();
                                }
                            }
                            // For example, counts 60, 62 and 63 append " Chain 0[60,62,63]". If no
                            // attempt line is found, the text is " Chain 0[,,]".
                            fault_code = fault_code + " Chain 0[" + chainNum1+","+ chainNum2+","+ chainNum3+"]";
                        }
                        if (strLog.IndexOf("Chain 1 only find") > -1)
                        {
                            // Same extraction for chain 1: the log slice ends at "Chain 1 only
                            // find", and the lines must contain Chain[1].
                            string ChainStr = SubstringStr(strLog, "start up min temp", "Chain 1 only find").Trim();
                            string[] ChainStrSplit = ChainStr.Split('\r', '\n');
                            string chainNum1 = "";
                            string chainNum2 = "";
                            string chainNum3 = "";
                            for (int j = 0; j < ChainStrSplit.Length; j++)
                            {
                                if (ChainStrSplit[j].Contains("Chain[1]") && ChainStrSplit[j].Contains("times 0"))
                                {
                                    chainNum1 = SubstringStr(ChainStrSplit[j], ": find ", " asic,").Trim();
                                }
                                if (ChainStrSplit[j].Contains("Chain[1]") && ChainStrSplit[j].Contains("times 1"))
                                {
                                    chainNum2 = SubstringStr(ChainStrSplit[j], ": find ", " asic,").Trim();
                                }
                                if (ChainStrSplit[j].Contains("Chain[1]") && ChainStrSplit[j].Contains("times 2"))
                                {
                                    chainNum3 = SubstringStr(ChainStrSplit[j], ": find ", " asic,").Trim();
                                }
                            }
                            fault_code = fault_code + " Chain 1[" + chainNum1 + "," + chainNum2 + "," + chainNum3 + "]";
                        }
                        if (strLog.IndexOf("Chain 2 only find") > -1)
                        {
                            // Same extraction for chain 2: the log slice ends at "Chain 2 only
                            // find", and the lines must contain Chain[2].
                            string ChainStr = SubstringStr(strLog, "start up min temp", "Chain 2 only find").Trim();
                            string[] ChainStrSplit = ChainStr.Split('\r', '\n');
                            string chainNum1 = "";
                            string chainNum2 = "";
                            string chainNum3 = "";
                            for (int j = 0; j < ChainStrSplit.Length; j++)
                            {
                                if (ChainStrSplit[j].Contains("Chain[2]") && ChainStrSplit[j].Contains("times 0"))
                                {
                                    chainNum1 = SubstringStr(ChainStrSplit[j], ": find ", " asic,").Trim();
                                }
                                if (ChainStrSplit[j].Contains("Chain[2]") && ChainStrSplit[j].Contains("times 1"))
                                {
                                    chainNum2 = SubstringStr(ChainStrSplit[j], ": find ", " asic,").Trim();
                                }
                                if (ChainStrSplit[j].Contains("Chain[2]") && ChainStrSplit[j].Contains("times 2"))
                                {
                                    chainNum3 = SubstringStr(ChainStrSplit[j], ": find ", " asic,").Trim();
                                }
                            }
                            fault_code = fault_code + " Chain 2[" + chainNum1 + "," + chainNum2 + "," + chainNum3 + "]";
                        }
                    }

                    // A second start-up failure marker. It adds "INIT MINING_E4" and then, for
                    // each hashboard the log reports as abnormal, the same bracketed three-attempt
                    // count list.
                    if (strLog.IndexOf("MINING_E4") > -1)
                    {
                        if (fault_code != "")
                        {
                            fault_code = fault_code + ",";
                        }
                        fault_code = fault_code + "INIT MINING_E4";
                        
                        //部分芯片掉线
                        if (strLog.IndexOf("Throw a signal SIGTERM, because an abnormal state from hashboard 0") > -1)
                        {
                            // Here the slice runs from the PSU initialisation message to the
                            // abnormal-hashboard message for board 0.
                            string ChainStr = SubstringStr(strLog, "Initializing the PSU, please wait", "because an abnormal state from hashboard 0").Trim();
                            string[] ChainStrSplit = ChainStr.Split('\r', '\n');
                            string chainNum1 = "";
                            string chainNum2 = "";
                            string chainNum3 = "";
                            for (int j = 0; j < ChainStrSplit.Length; j++)
                            {
                                if (ChainStrSplit[j].Contains("Chain[0]") && ChainStrSplit[j].Contains("times 0"))
                                {
                                    // In this log format the count sits between "Chain[0]: " and "
                                    // asic,", not after ": find " as in the block above.
                                    chainNum1 = SubstringStr(ChainStrSplit[j], "Chain[0]: ", " asic,").Trim();
                                }
                                if (ChainStrSplit[j].Contains("Chain[0]") && ChainStrSplit[j].Contains("times 1"))
                                {
                                    chainNum2 = SubstringStr(ChainStrSplit[j], "Chain[0]: ", " asic,").Trim();
                                }
                                if (ChainStrSplit[j].Contains("Chain[0]") && ChainStrSplit[j].Contains("times 2"))
                                {
                                    chainNum3 = SubstringStr(ChainStrSplit[j], "Chain[0]: ", " asic,").Trim();
                                }
                            }
                            fault_code = fault_code + " Chain 0[" + chainNum1 + "," + chainNum2 + "," + chainNum3 + "]";
                        }
                        if (strLog.IndexOf("Throw a signal SIGTERM, because an abnormal state from hashboard 1") > -1)
                        {
                            // Hashboard 1 variant: the slice ends at that board's message, and the
                            // lines must contain Chain[1].
                            string ChainStr = SubstringStr(strLog, "Initializing the PSU, please wait", "because an abnormal state from hashboard 1").Trim();
                            string[] ChainStrSplit = ChainStr.Split('\r', '\n');
                            string chainNum1 = "";
                            string chainNum2 = "";
                            string chainNum3 = "";
                            for (int j = 0; j < ChainStrSplit.Length; j++)
                            {
                                if (ChainStrSplit[j].Contains("Chain[1]") && ChainStrSplit[j].Contains("times 0"))
                                {
                                    chainNum1 = SubstringStr(ChainStrSplit[j], "Chain[1]: ", " asic,").Trim();
                                }
                                if (ChainStrSplit[j].Contains("Chain[1]") && ChainStrSplit[j].Contains("times 1"))
                                {
                                    chainNum2 = SubstringStr(ChainStrSplit[j], "Chain[1]: ", " asic,").Trim();
                                }
                                if (ChainStrSplit[j].Contains("Chain[1]") && ChainStrSplit[j].Contains("times 2"))
                                {
                                    chainNum3 = SubstringStr(ChainStrSplit[j], "Chain[1]: ", " asic,").Trim();
                                }
                            }
                            fault_code = fault_code + " Chain 1[" + chainNum1 + "," + chainNum2 + "," + chainNum3 + "]";
                        }
                        if (strLog.IndexOf("Throw a signal SIGTERM, because an abnormal state from hashboard 2") > -1)
                        {
                            // Hashboard 2 variant: the slice ends at that board's message, and the
                            // lines must contain Chain[2].
                            string ChainStr = SubstringStr(strLog, "Initializing the PSU, please wait", "because an abnormal state from hashboard 2").Trim();
                            string[] ChainStrSplit = ChainStr.Split('\r', '\n');
                            string chainNum1 = "";
                            string chainNum2 = "";
                            string chainNum3 = "";
                            for (int j = 0; j < ChainStrSplit.Length; j++)
                            {
                                if (ChainStrSplit[j].Contains("Chain[2]") && ChainStrSplit[j].Contains("times 0"))
                                {
                                    chainNum1 = SubstringStr(ChainStrSplit[j], "Chain[2]: ", " asic,").Trim();
                                }
                                if (ChainStrSplit[j].Contains("Chain[2]") && ChainStrSplit[j].Contains("times 1"))
                                {
                                    chainNum2 = SubstringStr(ChainStrSplit[j], "Chain[2]: ", " asic,").Trim();
                                }
                                if (ChainStrSplit[j].Contains("Chain[2]") && ChainStrSplit[j].Contains("times 2"))
                                {
                                    chainNum3 = SubstringStr(ChainStrSplit[j], "Chain[2]: ", " asic,").Trim();
                                }
                            }
                            fault_code = fault_code + " Chain 2[" + chainNum1 + "," + chainNum2 + "," + chainNum3 + "]";
                        }
                    }

                    // The MINING_E codes are only considered when the log also contains "[ERROR]".
                    // Each code is tested on its own, so several can add labels in turn. The code
                    // strings were chosen so that none is a substring of another.
                    if (strLog.IndexOf("[ERROR]") > -1)
                    {
                        if (strLog.IndexOf("MINING_E6") > -1)
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "网络丢失";
                        }
                        if (strLog.IndexOf("MINING_E7") > -1)
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "fan风扇";
                        }
                        if (strLog.IndexOf("MINING_E9") > -1)
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "电源";
                        }
                        if (strLog.IndexOf("MINING_E11") > -1)
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "哈希率异常";
                        }
                        if (strLog.IndexOf("MINING_E14") > -1)
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "温度传感器丢失";
                        }
                        if (strLog.IndexOf("MINING_E15") > -1)
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "高温";
                        }
                        if (strLog.IndexOf("MINING_E16") > -1)
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "低温";
                        }

                        if (strLog.IndexOf("MINING_E18") > -1)
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "共享利润池丢失";
                        }
                        // Either of the two codes adds the same unknown-error label once.
                        if (strLog.IndexOf("MINING_E21") > -1 || strLog.IndexOf("MINING_E22") > -1)
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "未知错误";
                        }
                    }

                    // Only the first matching entry of this else-if chain is appended, and each
                    // test searches the whole log, not only the sweep line. If a log holds both
                    // "N:3" and "F:1", only the N:3 label is added.
                    if (strLog.IndexOf("Sweep error string") > -1)
                    {
                        //ERROR_CODE: Sweep error string = N:3 lost,check 12v power and the connection well between the chain and hash boards.
                        if (fault_code != "")
                        {
                            fault_code = fault_code + ",";
                        }
                        // The comma for this group has already been added above, so every branch
                        // appends without its own separator.
                        if (strLog.IndexOf("N:3") > -1)
                        {
                            fault_code = fault_code + "N:3(算力板)";
                        }
                        else if (strLog.IndexOf("J0:8") > -1)
                        {
                            fault_code = fault_code + " J0:8(算力板)";
                        }
                        else if (strLog.IndexOf("J0:6") > -1)
                        {
                            fault_code = fault_code + "J0:6板温低<35℃";
                        }

                        else if (strLog.IndexOf("F:1") > -1)
                        {
                            fault_code = fault_code + "F:1风扇";
                        }
                        else if (strLog.IndexOf("P:1") > -1)
                        {
                            fault_code = fault_code + "P:1高温";
                        }
                        else if (strLog.IndexOf("P:2") > -1)
                        {
                            fault_code = fault_code + "P:2温差/低温";
                        }
                        else if (strLog.IndexOf("J1:4") > -1)
                        {
                            fault_code = fault_code + "J1:4数据加载失败";
                        }
                        else if (strLog.IndexOf("V:1") > -1)
                        {
                            fault_code = fault_code + "V:1获取电源类型版本失败";
                        }
                        else if (strLog.IndexOf("R0:1") > -1)
                        {
                            fault_code = fault_code + "R0:1 chain0";
                        }
                        else if (strLog.IndexOf("R1:1") > -1)
                        {
                            fault_code = fault_code + "R1:1 chain1";
                        }
                        else if (strLog.IndexOf("R2:1") > -1)
                        {
                            fault_code = fault_code + "R2:1 chain2";
                        }
                        else
                        {
                            try
                            {
                                // Fallback for unrecognised sweep codes: take 20 characters after
                                // "Sweep error string = " and keep the part before the first
                                // newline.
                                string strStart = "Sweep error string = ";
                                int startIndex = strLog.IndexOf(strStart) + strStart.Length;
                                // Substring throws when fewer than 20 characters follow the
                                // marker. The catch then appends the unknown-sweep label instead.
                                string substring = strLog.Substring(startIndex, 20);
                                string[] stringsplit = substring.Split('\n');

                                // Exactly two pieces means the 20 characters held exactly one
                                // newline. For "X:9 lost\nnext line.." the text "X:9 lost" is
                                // appended. No newline, or more than one, appends the
                                // unknown-sweep label.
                                if (stringsplit.Length == 2)
                                {
                                    fault_code = fault_code + stringsplit[0];
                                }
                                else
                                {
                                    fault_code = fault_code + "Sweep error string未知错误";
                                }

                            }
                            catch (Exception e)
                            {
                                fault_code = fault_code + "Sweep error string未知错误";
                            }
                        }
                    }

                    if (strLog.IndexOf("ERROR_EEPROM_INFO") > -1)
                    {
                        if (fault_code != "")
                        {
                            fault_code = fault_code + ",";
                        }
                        fault_code = fault_code + "ERROR_EEPROM_INFO";
                    }
                    if (strLog.IndexOf("ERROR_FAN_LOST") > -1)
                    {
                        if (fault_code != "")
                        {
                            fault_code = fault_code + ",";
                        }
                        fault_code = fault_code + "ERROR_FAN_LOST(风扇)";
                    }
                    // This block decides between a low-board-temperature shutdown and a plain
                    // power loss by looking at the log just before the first ERROR_POWER_LOST.
                    if (strLog.IndexOf("ERROR_POWER_LOST") > -1)
                    {
                        if (fault_code != "")
                        {
                            fault_code = fault_code + ",";
                        }

                        int endIndex = strLog.IndexOf("ERROR_POWER_LOST");
                        // The window covers at most 400 characters before the marker and is
                        // clamped at the start of the log. For a marker at index 250, startIndex
                        // is max(0, -150) = 0 and the slice length is 250; for one at 1000 the
                        // slice is 600 to 999.
                        int startIndex = Math.Max(0, endIndex - 400);

                        string substring = strLog.Substring(startIndex, (endIndex - startIndex));
                        if (substring.Contains("get board temp"))
                        {
                            fault_code = fault_code + "温度低于35，无法启动，ERROR_POWER_LOST(电源关闭)";
                        }
                        else
                        {
                            fault_code = fault_code + "ERROR_POWER_LOST(电源)";
                        }

                        // These two detail texts are appended straight after the power label with
                        // no separator.
                        if (strLog.IndexOf("power voltage rise or drop, pls check!") > -1)
                        {
                            fault_code = fault_code + "power voltage";
                        }
                        if (strLog.IndexOf("power status error!") > -1)
                        {
                            fault_code = fault_code + "power status error!";
                        }
                    }
                    // The water-flow variant is checked first; otherwise the generic
                    // high-temperature label is used. Both variants add the label that the
                    // end-of-scan high-temperature counter looks for.
                    if (strLog.IndexOf("ERROR_TEMP_TOO_HIGH") > -1)
                    {
                        if (strLog.IndexOf("ERROR_TEMP_TOO_HIGH: Water is not flowing!") > -1)
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "ERROR_TEMP_TOO_HIGH(高温): Water is not flowing!(水不流动!)";
                        }
                        else
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "ERROR_TEMP_TOO_HIGH(高温)";
                        }
                        // Column 14 holds the highest chip temperature; a red foreground there
                        // marks the over-temperature fault.
                        DataGridViewCell cell = dataGridView1.Rows[rowIndex].Cells[14];
                        cell.Style.ForeColor = Color.Red;
                    }
                    if (strLog.IndexOf("ERROR_TEMP_TOO_LOW") > -1)
                    {
                        if (fault_code != "")
                        {
                            fault_code = fault_code + ",";
                        }
                        fault_code = fault_code + "ERROR_TEMP_TOO_LOW(低温)";
                    }
                    // Appended whenever the log reports a chip temperature spread that is too
                    // high, independent of the other temperature labels.
                    if (strLog.IndexOf("temp diff too high!") > -1)
                    {
                        if (fault_code != "")
                        {
                            fault_code = fault_code + ",";
                        }
                        fault_code = fault_code + "(温度差异大)temp diff too high!";
                    }    
                    if (strLog.IndexOf("nonce ret test err!") > -1)
                    {
                        if (fault_code != "")
                        {
                            fault_code = fault_code + ",";
                        }
                        fault_code = fault_code + "(随机数测试错误)nonce ret test err!";
                    }
                    
                    
                    // Only one of three labels is added: the hash-rate stop message takes
                    // priority, then the "Please set" message, and otherwise the bare status name
                    // is used.
                    if (strLog.IndexOf("ERROR_UNKOWN_STATUS") > -1)
                    {
                        if (strLog.IndexOf("stop_mining: hash rate abnormal") > -1)
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "(停止挖矿)stop_mining: (算力异常)hash rate abnormal";
                        }
                        else if (strLog.IndexOf("ERROR_UNKOWN_STATUS: Please set") > -1)
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "Please set (XX) worker";
                        }
                        else
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "ERROR_UNKOWN_STATUS";
                        }
                    }
                    // ERROR_TEMP_LOST_1ST also contains "ERROR_TEMP_LOST". The else branch keeps
                    // the generic label from being added a second time when the more specific
                    // marker is present.
                    if (strLog.IndexOf("ERROR_TEMP_LOST_1ST") > -1)
                    {
                        if (fault_code != "")
                        {
                            fault_code = fault_code + ",";
                        }
                        fault_code = fault_code + "ERROR_TEMP_LOST_1ST";
                    }
                    else
                    {
                        if (strLog.IndexOf("ERROR_TEMP_LOST") > -1)
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "ERROR_TEMP_LOST";
                        }
                    }

                    if (strLog.IndexOf("STATUS_SHUTDOWN") > -1)
                    {
                        if (fault_code != "")
                        {
                            fault_code = fault_code + ",";
                        }
                        fault_code = fault_code + "STATUS_SHUTDOWN(重启中)";
                    }
                    // Both the write failure and the read failure for 0:1 must appear for this
                    // label to be added.
                    if (strLog.IndexOf("fail to write 0:1") > -1 && strLog.IndexOf("fail to read 0:1") > -1)
                    {
                        if (fault_code != "")
                        {
                            fault_code = fault_code + ",";
                        }
                        fault_code = fault_code + "(读写失败)fail to write,fail to read";
                    }


                    // Tries the get_summary.cgi path first and the older summary.cgi path when
                    // that throws. If both fail, the exception escapes to the fallback catch, and
                    // the fault text built so far is never written to column 7.
                    try
                    {
                        bytes = client4.DownloadData("http://" + ip + "/cgi-bin/get_summary.cgi");
                    }
                    catch
                    {

                        bytes = client4.DownloadData("http://" + ip + "/cgi-bin/summary.cgi");
                    }
                    string strSummary = Encoding.GetEncoding("gb2312").GetString(bytes);


                    // Reaching this point means the log and summary requests both answered, so the
                    // status is set to the normal text.
                    info = "正常";

                    try
                    {
                        // Flags a device whose three pool URLs are all empty strings. If pool1 is
                        // null, Equals throws; the catch only prints, and no label is added.
                        if (minePool.pool1.Equals("") && minePool.pool2.Equals("") && minePool.pool3.Equals(""))
                        {
                            if (fault_code != "")
                            {
                                fault_code = fault_code + ",";
                            }
                            fault_code = fault_code + "(没有矿池)";
                        }
                    }
                    catch(Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                    

                    //获取实时算力
                    try
                    {
                        // The stats request has its own try, so a failure here or in the parsing
                        // below skips the rest of the stats handling. The scan still goes on to
                        // WARN_NET_LOST, column 7, LED status and pool protection.
                        WebClientEx client2 = new WebClientEx();

                        client2.Timeout = 4000;
                        client2.Credentials = new NetworkCredential("root", "root");
                     

                        try
                        {
                            bytes = client2.DownloadData("http://" + ip + "/cgi-bin/get_stats.cgi");
                        }
                        catch
                        {
                            bytes = client2.DownloadData("http://" + ip + "/cgi-bin/stats.cgi");
                        }

                        string stats_cgiStr = Encoding.GetEncoding("gb2312").GetString(bytes);
                        info = "正常";

                        // The stats JSON must have a STATS array. Without it the indexer yields
                        // null, ToString throws, and the stats try ends here.
                        JsonObject = JsonConvert.DeserializeObject(stats_cgiStr);
                        JArray Jarows = JArray.Parse(JsonObject["STATS"].ToString());
                        // Each STATS entry writes the same columns, so with several entries the
                        // last one's values remain. Antmodel and the fan and chip labels, however,
                        // accumulate over all entries.
                        foreach (Object j in Jarows)
                        {

                            dynamic JsonObject1 = JsonConvert.DeserializeObject(j.ToString());


                            // Columns 4 and 5 hold the 5-second rate and the average rate exactly
                            // as the device reports them.
                            SetdataGridViewRow(rowIndex, 4, JsonObject1["rate_5s"].ToString());
                            SetdataGridViewRow(rowIndex, 5, JsonObject1["rate_avg"].ToString());

                            // Only the exact texts "0" and "0.0" count as a stopped rate. A
                            // running machine is checked for the summary's below-ideal message; a
                            // stopped one is checked for the pool-connection message.
                            if (JsonObject1["rate_5s"].ToString() != "0" && JsonObject1["rate_5s"].ToString() != "0.0")
                            {
                                if (strSummary.IndexOf("Rate is lower than ideal rate") > -1)
                                {
                                    if (fault_code != "")
                                    {
                                        fault_code = fault_code + ",";
                                    }
                                    fault_code = fault_code + "(算力异常)Rate is lower";
                                }
                            }
                            else
                            {
                                if (strSummary.IndexOf("Can not connect to pool") > -1)
                                {
                                    if (fault_code != "")
                                    {
                                        fault_code = fault_code + ",";
                                    }
                                    fault_code = fault_code + "(无法连接矿池)Can not connect to pool";
                                }
                            }

                           
                                Console.WriteLine(Antmodel);
                                Console.WriteLine((object)JsonObject1["rate_ideal"]);
                        
                            string rate_ideal = "";
                            string rate_unit = "";
                            // rate_ideal and rate_unit are optional. A missing field leaves an
                            // empty string through the empty catch, and the model text is still
                            // built.
                            try
                            {
                                rate_ideal = JsonObject1["rate_ideal"].ToString();

                            }
                            catch(Exception ex)
                            {
                            }
                            try
                            {
                                rate_unit = JsonObject1["rate_unit"].ToString();

                            }
                            catch (Exception ex1)
                            {
                            }

                         

                            Console.WriteLine(rate_ideal);
                            Console.WriteLine(Antmodel);
                            // Prefixes the model with the ideal rate and unit. For rate_ideal
                            // "14000", unit "GH/s" and model "M" column 2 shows "14000GH/s:M".
                            // Each further STATS entry adds another such prefix in front of the
                            // previous result.
                            Antmodel = rate_ideal+rate_unit+":"+Antmodel;
                            SetdataGridViewRow(rowIndex, 2, Antmodel);

                            // elapsed must parse as a whole number of seconds; secondToTime
                            // formats it for column 6. Any other text throws and ends the stats
                            // handling.
                            long second = Int64.Parse(JsonObject1["elapsed"].ToString());
                         
                            string timestr = secondToTime(second);
                            SetdataGridViewRow(rowIndex, 6, timestr);

                            //新增风扇显示
                            //fans
                            JArray fans = JArray.Parse(JsonObject1["fan"].ToString());

                            // The fan array must hold at least four entries. A shorter array
                            // throws on indexing, and the chain and temperature figures are then
                            // skipped.
                            SetdataGridViewRow(rowIndex, 18, fans[0].ToString());
                            SetdataGridViewRow(rowIndex, 19, fans[1].ToString());
                            SetdataGridViewRow(rowIndex, 20, fans[2].ToString());
                            SetdataGridViewRow(rowIndex, 21, fans[3].ToString());
                            String fanNum = "";
                            // Each fan below 2300 adds its position digit to fanNum. For speeds
                            // 6000, 2100, 6000, 1800 fanNum becomes "24"; for four fans above the
                            // limit it stays empty.
                            if (int.Parse(fans[0].ToString()) < 2300)
                            {
                                fanNum = "1";
                            }
                            if (int.Parse(fans[1].ToString()) < 2300)
                            {
                                fanNum = fanNum + "2";
                            }
                            if (int.Parse(fans[2].ToString()) < 2300)
                            {
                                fanNum = fanNum + "3";
                            }
                            if (int.Parse(fans[3].ToString()) < 2300)
                            {
                                fanNum = fanNum + "4";
                            }


                            // A fan report is made only when some fans, but not all four, are
                            // below the limit; "1234" is left unreported. An existing fan-lost
                            // label gets the fan numbers inserted into it; otherwise a separate
                            // fan-status label is appended.
                            if (fanNum != "" && fanNum != "1234")
                            {
                                if (fault_code.Contains("ERROR_FAN_LOST(风扇)"))
                                {
                                    fault_code = fault_code.Replace("ERROR_FAN_LOST(风扇)", "ERROR_FAN_LOST(风扇" + fanNum + ")");
                                }
                                else
                                {
                                    fault_code = fault_code + "(风扇" + fanNum + " 状态异常)";
                                }
                            }

                            //Chain
                            string chainstr = JsonObject1["chain"].ToString();
                            // Each chain object is routed by its index field; only indexes 0, 1
                            // and 2 are displayed, and any other index is ignored.
                            JArray chains = JArray.Parse(chainstr);
                            //<温度更新>

                            string tem1 = "0", tem2 = "0", tem3 = "0";
                            // These defaults keep their initial values for a chain that does not
                            // appear. A missing chain therefore adds a single "0" to the
                            // temperature list below and keeps rate_real at "0".
                            string chainAsic1 = "", chainAsic2 = "", chainAsic3 = "";
                            string chain_sn1 = "", chain_sn2 = "", chain_sn3 = "";
                            string rate_real0 = "0", rate_real1 = "0", rate_real2 = "0";
                            foreach (Object chain in chains)
                            {

                                dynamic chaindy = JsonConvert.DeserializeObject(chain.ToString());


                                if (chaindy["index"].ToString() == "0")
                                {
                                    rate_real0 = chaindy["rate_real"].ToString();
                                    SetdataGridViewRow(rowIndex, 8, chaindy["asic_num"].ToString());
                                    // Columns 11 to 13 show average frequency and real rate as
                                    // "freq/rate"; columns 8 to 10 show the chip count of chains 0
                                    // to 2.
                                    SetdataGridViewRow(rowIndex, 11, (chaindy["freq_avg"].ToString()+"/"+ rate_real0));//新增显示
                                    JArray tempChip = JArray.Parse(chaindy["temp_chip"].ToString());

                                    // temp_chip needs at least four entries and is shown in the
                                    // order 3-1-2. For [60, 72, 68, 75] column 15 shows
                                    // "75-72-68".
                                    tem1 = tempChip[3] + "-" + tempChip[1] + "-" + tempChip[2];
                                    SetdataGridViewRow(rowIndex, 15, tem1);
                                    // The cell turns blue when entry 1 is greater than entry 2; in
                                    // the example 72 > 68 applies. Each entry must convert to an
                                    // int, or the stats handling stops.
                                    if (Convert.ToInt32(tempChip[1].ToString()) > Convert.ToInt32(tempChip[2].ToString()))
                                    {
                                        DataGridViewCell cell = dataGridView1.Rows[rowIndex].Cells[15];
                                        cell.Style.ForeColor = Color.Blue;
                                    }

                                    chain_sn1 = chaindy["sn"].ToString().Trim() ;
                                    SetdataGridViewRow(rowIndex, 36, chain_sn1);//sn新增显示

                                    // An 'x' in the chip status string marks a bad chip. The
                                    // chip-abnormal label is placed at the front of fault_code,
                                    // followed by a comma when other faults exist, so it reads
                                    // first in column 7.
                                    chainAsic1 = chaindy["asic"].ToString().Trim() ;
                                    if (chainAsic1.Contains('x'))
                                    {
                                        if (fault_code != "")
                                        {
                                            fault_code = ","+fault_code ;
                                        }
                                        fault_code = "(芯片异常)" + fault_code;
                                    }

                                }
                                if (chaindy["index"].ToString() == "1")
                                {
                                    rate_real1 = chaindy["rate_real"].ToString();
                                    SetdataGridViewRow(rowIndex, 9, chaindy["asic_num"].ToString());
                                    SetdataGridViewRow(rowIndex, 12, (chaindy["freq_avg"].ToString()+ "/" + rate_real1));//新增显示
                                    JArray tempChip = JArray.Parse(chaindy["temp_chip"].ToString());

                                    // Chain 1 follows the same scheme: columns 9, 12, 16 and 37.
                                    tem2 = tempChip[3] + "-" + tempChip[1] + "-" + tempChip[2];
                                    SetdataGridViewRow(rowIndex, 16, tem2);
                                    if (Convert.ToInt32(tempChip[1].ToString()) > Convert.ToInt32(tempChip[2].ToString()))
                                    {
                                        DataGridViewCell cell = dataGridView1.Rows[rowIndex].Cells[16];
                                        cell.Style.ForeColor = Color.Blue;
                                    }

                                    chain_sn2 = chaindy["sn"].ToString().Trim() ;
                                    SetdataGridViewRow(rowIndex, 37, chain_sn2);//sn新增显示

                                    chainAsic2 = chaindy["asic"].ToString().Trim() ;
                                    if (chainAsic2.Contains('x'))
                                    {
                                        if (fault_code != "")
                                        {
                                            fault_code = "," + fault_code;
                                        }
                                        fault_code = "(芯片异常)" + fault_code;
                                    }
                                }
                                if (chaindy["index"].ToString() == "2")
                                {
                                    rate_real2 = chaindy["rate_real"].ToString();
                                    SetdataGridViewRow(rowIndex, 10, chaindy["asic_num"].ToString());
                                    SetdataGridViewRow(rowIndex, 13, (chaindy["freq_avg"].ToString()+ "/" + rate_real2));//新增显示
                                    JArray tempChip = JArray.Parse(chaindy["temp_chip"].ToString());

                                    // Chain 2 follows the same scheme: columns 10, 13, 17 and 38.
                                    tem3 = tempChip[3] + "-" + tempChip[1] + "-" + tempChip[2];
                                    SetdataGridViewRow(rowIndex, 17, tem3);
                                    if (Convert.ToInt32(tempChip[1].ToString()) > Convert.ToInt32(tempChip[2].ToString()))
                                    {
                                        DataGridViewCell cell = dataGridView1.Rows[rowIndex].Cells[17];
                                        cell.Style.ForeColor = Color.Blue;
                                    }

                                    chain_sn3 = chaindy["sn"].ToString().Trim();
                                    SetdataGridViewRow(rowIndex, 38, chain_sn3);//sn新增显示

                                    chainAsic3 = chaindy["asic"].ToString().Trim();
                                    if (chainAsic3.Contains('x'))
                                    {
                                        if (fault_code != "")
                                        {
                                            fault_code = "," + fault_code;
                                        }
                                        fault_code = "(芯片异常)" + fault_code;
                                    }
                                }
                            }
                            // Runs only when fault_code already holds the hash-rate-abnormal label
                            // and the raw stats text shows chain indexes 1 and 2, matched
                            // literally with one space after the colon. Every label added here is
                            // placed at the front, so the last one added reads first.
                            if (fault_code.Contains("算力异常") && stats_cgiStr.Contains("\"index\": 1") && stats_cgiStr.Contains("\"index\": 2"))
                            {
                                    // Only the exact text "0" marks a chain as dropped; a chain
                                    // that is absent also keeps its default "0".
                                    if (rate_real0 == "0")
                                {
                                        fault_code = "掉板Chain 0" + fault_code;
                                }
                                if (rate_real1 == "0")
                                {
                                    fault_code = "掉板Chain 1" + fault_code;
                                }
                                if (rate_real2 == "0")
                                {
                                    fault_code = "掉板Chain 2" + fault_code;
                                }
                                // With all three chains running, the lowest real rate is found by
                                // numeric comparison. For "13.5", "12.9" and "13.8", rate_real
                                // ends as "12.9" and chain 1 is named. Each rate must parse as a
                                // double, or the stats handling stops.
                                if (rate_real0 != "0" && rate_real1 != "0" && rate_real2 != "0")
                                {
                                    string rate_real = rate_real0;
                                    if(double.Parse(rate_real)>double.Parse(rate_real1))
                                    {
                                        rate_real = rate_real1;
                                    }
                                    if (double.Parse(rate_real) > double.Parse(rate_real2))
                                    {
                                        rate_real = rate_real2;
                                    }

                                    // The comparison uses the original strings, so two chains
                                    // reporting the same lowest text are both named.
                                    if(rate_real== rate_real0)
                                    {
                                        fault_code= "算力最低Chain 0" + fault_code;
                                    }
                                    if (rate_real == rate_real1)
                                    {
                                        fault_code = "算力最低Chain 1" + fault_code;
                                    }
                                    if (rate_real == rate_real2)
                                    {
                                        fault_code = "算力最低Chain 2" + fault_code;
                                    }
                                }
                            }

                            //高温
                            string[] s1 = tem1.Split(new char[] { '-' });
                            string[] s2 = tem2.Split(new char[] { '-' });
                            string[] s3 = tem3.Split(new char[] { '-' });
                            // Collects every temperature piece of the three chains into one list.
                            // An absent chain contributes "0", so the maximum below is never below
                            // 0 when at least one chain reports. Every piece must convert to an
                            // int, or the stats handling stops and column 14 is not written.
                            ArrayList temps = new ArrayList();
                            foreach (String ss1 in s1)
                            {
                                temps.Add(ss1);
                            }
                            foreach (String ss2 in s2)
                            {
                                temps.Add(ss2);
                            }
                            foreach (String ss3 in s3)
                            {
                                temps.Add(ss3);
                            }

                            // Linear scan for the largest value. For "75-72-68", "0" and
                            // "70-66-64" the result is 75, which goes to column 14.
                            int maxTemp = Convert.ToInt32(temps[0]);
                            for (int ii = 0; ii < temps.Count; ii++)
                            {
                                if (maxTemp < Convert.ToInt32(temps[ii])) maxTemp = Convert.ToInt32(temps[ii]);

                            }
                            SetdataGridViewRow(rowIndex, 14, Convert.ToString(maxTemp));

                            // No code after this point reads minePool.
                            minePool = null;
                            
                            // Rewrites column 3 with the work-mode text computed before the stats
                            // request.
                            SetdataGridViewRow(rowIndex, 3, workMode);

                        }
                    }
                    catch (Exception e)
                    {
                        // A stats failure leaves whatever columns were written before it, and any
                        // fault labels added so far stay in fault_code.
                        Console.WriteLine(e.Message);

                    }

                    // Added after the stats checks, so this label always comes after the
                    // stats-derived labels. Chip and drop labels, which are prefixed, still come
                    // before it.
                    if (strLog.IndexOf("WARN_NET_LOST") > -1)
                    {
                        if (fault_code != "")
                        {
                            fault_code = fault_code + ",";
                        }
                        fault_code = fault_code + "WARN_NET_LOST(网络曾经丢失)";
                    }

                    // Column 7 receives the full first-probe fault text, including labels gathered
                    // before a stats failure.
                    SetdataGridViewRow(rowIndex, 7, fault_code);


                    //led灯 状态回显
                    bytes = client4.DownloadData("http://" + ip + "/cgi-bin/get_blink_status.cgi");
                    // The LED-status request just above runs outside any nested try. If it or the
                    // parse fails, the fallback probes run even though the first probe has already
                    // filled the row.
                    str = Encoding.GetEncoding("gb2312").GetString(bytes);

                    JsonObject = JsonConvert.DeserializeObject(str);

                    string Blink = "";
                    try
                    {
                        Blink = JsonObject.blink.ToString();
                    }
                    catch(Exception e)
                    {
                    }
                    // Only the exact text "False" gives the first label. Anything else, including
                    // the empty string left by a missing blink field, gives the second.
                    if (Blink == "False")
                    {
                        Blink = "灭灯●";
                    }
                    else
                    {
                        Blink = "亮灯○";
                    }

                    SetdataGridViewRow(rowIndex, 43, Blink);

                    //验证池子保护功能是否存在
                    string pool_protectMessage = "";
                    string pool_protect = "";
                    string pool_protect_enable = "";
                    // Pool-protection support is read from the message field of this endpoint's
                    // JSON. The texts checked below are compared as the device sends them.
                    try
                    {
                        
                        client4.Credentials = new NetworkCredential("root", "root");
                        bytes = client4.DownloadData("http://" + ip + "/cgi-bin/pool_protect.cgi");
                        str = Encoding.GetEncoding("gb2312").GetString(bytes);
                        JsonObject = JsonConvert.DeserializeObject(str);
                        try
                        {
                            pool_protectMessage = JsonObject.message.ToString();
                        }
                        catch (Exception e)
                        {
                        }

                        // A message not matching either text is reported as unsupported and not
                        // enabled.
                        if (pool_protectMessage.Contains("Suppot pool protect, but disable"))
                        {
                            pool_protect = "支持";
                            pool_protect_enable = "未开启";
                        }
                        else if (pool_protectMessage.Contains("Support pool protect, and enable"))
                        {
                            pool_protect = "支持";
                            pool_protect_enable = "已开启";
                        }
                        else
                        {
                            pool_protect = "不支持";
                            pool_protect_enable = "未开启";
                        }
                        
                    }catch(Exception e){
                        //如果是404则是不支持
                        if (e.Message.Contains("404"))
                        {
                            // An exception whose message contains "404" is reported as
                            // unsupported. Any other exception leaves both values empty, and
                            // columns 44 and 45 are then written empty.
                            pool_protect = "不支持";
                            pool_protect_enable = "未开启";
                        }
                    }
                    SetdataGridViewRow(rowIndex, 44, pool_protect);
                    SetdataGridViewRow(rowIndex, 45, pool_protect_enable);
                }
                catch (Exception)
                {
                    // Fallback for devices the first probe could not finish. Columns already
                    // written by the first probe stay unless the probes below overwrite them.
                    info = "";

                    // The ping runs before either probe, but its result is only consulted when the
                    // second probe throws. If both probes return normally, the status comes from
                    // the probes alone.
                    bool pingRes = pingIp(ip);

                    // Starts as a fresh object; after a successful call it holds the first probe's
                    // result, and that result is what the catch below inspects.
                    CommunicateInfo communicateInfo = new CommunicateInfo();

                    try
                    {
                        try
                        {
                        SetdataGridViewRow(rowIndex, 1, "扫描GoldShell");
                        // The only await in the method. The continuation may resume on a different
                        // thread, depending on the caller's synchronisation context.
                        communicateInfo = await new autoRouteLogin.GoldShell().GetInfo(rowIndex, ip);
                        // A null model makes Equals throw; the catch below only prints the
                        // message, and the second probe still runs.
                        if (!communicateInfo.model.Equals(""))
                        {
                            SetdataGridViewRow(rowIndex, 2, communicateInfo.model);
                            SetdataGridViewRow(rowIndex, 3, communicateInfo.workModel);
                            SetdataGridViewRow(rowIndex, 4, communicateInfo.hash);
                            SetdataGridViewRow(rowIndex, 5, communicateInfo.avghash);
                            SetdataGridViewRow(rowIndex, 6, communicateInfo.runtime);
                            SetdataGridViewRow(rowIndex, 7, communicateInfo.fault_code);
                            SetdataGridViewRow(rowIndex, 8, communicateInfo.sisc1);
                            SetdataGridViewRow(rowIndex, 9, communicateInfo.sisc2);
                            SetdataGridViewRow(rowIndex, 10, communicateInfo.sisc3);
                            SetdataGridViewRow(rowIndex, 32, communicateInfo.ipstate);
                            SetdataGridViewRow(rowIndex, 33, communicateInfo.network);
                            SetdataGridViewRow(rowIndex, 34, communicateInfo.gateway);
                            SetdataGridViewRow(rowIndex, 35, communicateInfo.dns);

                            // banCount rises once for each of the three chip counts that is "0" or
                            // null. For counts "0", "56" and null it rises by two. The label is
                            // refreshed around the increments, so it may show a value one step
                            // behind.
                            if (communicateInfo.sisc1 == "0" || communicateInfo.sisc1 == null)
                            {
                                Interlocked.Increment(ref banCount);
                                SetLabelText_banNum(0, banCount.ToString());
                            }
                            if (communicateInfo.sisc2 == "0" || communicateInfo.sisc2 == null)
                            {
                                SetLabelText_banNum(0, banCount.ToString());
                                Interlocked.Increment(ref banCount);
                            }
                            if (communicateInfo.sisc3 == "0" || communicateInfo.sisc3 == null)
                            {
                                SetLabelText_banNum(0, banCount.ToString());
                                Interlocked.Increment(ref banCount);
                            }
                            // minerCount rises at most once per device, however many chains report
                            // no chips.
                            if (communicateInfo.sisc1 == "0" || communicateInfo.sisc1 == null || communicateInfo.sisc2 == "0" || communicateInfo.sisc2 == null || communicateInfo.sisc3 == "0" || communicateInfo.sisc3 == null)
                            {
                                Interlocked.Increment(ref minerCount);
                                SetLabelText_minerNum(0, minerCount.ToString());
                            }

                            // A null hash is replaced with "0" so that the Equals call below
                            // cannot throw; any other value than "0" sets the status to normal.
                            if (communicateInfo.hash == null)
                            {
                                communicateInfo.hash = "0";
                            }
                            if (!communicateInfo.hash.Equals("0"))
                            {
                                communicateInfo.Minerstate = "正常";
                                info = communicateInfo.Minerstate;
                            }

                            SetdataGridViewRow(rowIndex, 11, communicateInfo.frequency1);
                            SetdataGridViewRow(rowIndex, 12, communicateInfo.frequency2);
                            SetdataGridViewRow(rowIndex, 13, communicateInfo.frequency3);
                            SetdataGridViewRow(rowIndex, 14, communicateInfo.highestTemperature);
                            SetdataGridViewRow(rowIndex, 15, communicateInfo.temperature1);
                            SetdataGridViewRow(rowIndex, 16, communicateInfo.temperature2);
                            SetdataGridViewRow(rowIndex, 17, communicateInfo.temperature3);
                            SetdataGridViewRow(rowIndex, 18, communicateInfo.fan1);
                            SetdataGridViewRow(rowIndex, 19, communicateInfo.fan2);
                            SetdataGridViewRow(rowIndex, 20, communicateInfo.fan3);
                            SetdataGridViewRow(rowIndex, 21, communicateInfo.fan4);
                            // The same worker-suffix check as in the first probe, wrapped in its
                            // own try so that a non-numeric last piece cannot abort the fallback.
                            if (communicateInfo.worker1 != null)
                            {
                                string[] vs = communicateInfo.worker1.Split('.');
                                if (vs.Length == 2)
                                {
                                    try
                                    {
                                        string[] vs1 = vs.ToArray();
                                        if (vs[1].IndexOf('_') > -1)
                                        {

                                            vs1 = vs[1].Split('_');
                                        }
                                        else if (vs[1].IndexOf('x') > -1)
                                        {

                                            vs1 = vs[1].Split('x');
                                        }
                                        else if (vs[1].IndexOf('X') > -1)
                                        {

                                            vs1 = vs[1].Split('X');
                                        }
                                        string[] ipsplit = ip.Split('.');
                                        if (vs1.Length == 4 && ipsplit.Length == 4)
                                        {
                                            if (!(ipsplit[0].Equals(vs1[0]) && ipsplit[1].Equals(vs1[1]) && ipsplit[2].Equals(vs1[2])) || !(ipsplit[3].Equals(Convert.ToInt32(vs1[3]).ToString())))
                                            {
                                                DataGridViewCell cell = dataGridView1.Rows[rowIndex].Cells[23];
                                                cell.Style.ForeColor = Color.Red;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.Message);
                                    }
                                }
                            }
                            // Columns 22 to 31 and 43 take the probe's pool, worker, version, MAC
                            // and LED texts.
                            SetdataGridViewRow(rowIndex, 22, communicateInfo.pool1);
                            SetdataGridViewRow(rowIndex, 23, communicateInfo.worker1);
                            SetdataGridViewRow(rowIndex, 24, communicateInfo.pool2);
                            SetdataGridViewRow(rowIndex, 25, communicateInfo.worker2);
                            SetdataGridViewRow(rowIndex, 26, communicateInfo.pool3);
                            SetdataGridViewRow(rowIndex, 27, communicateInfo.worker3);
                            SetdataGridViewRow(rowIndex, 28, communicateInfo.gujian);
                            SetdataGridViewRow(rowIndex, 29, communicateInfo.yingjian);
                            SetdataGridViewRow(rowIndex, 30, communicateInfo.ruanjian);
                            SetdataGridViewRow(rowIndex, 31, communicateInfo.mac);
                            SetdataGridViewRow(rowIndex, 43, communicateInfo.ledcontrol);
                        }
                        }
                        catch (Exception ex)
                        {
                            // The GoldShell probe fails on any other kind; the WhatMiner probe still runs.
                            Console.WriteLine(ex.Message);
                        }

                        {
                            // This probe runs whether or not the previous one succeeded. When it
                            // returns a model, it overwrites the shared columns again, and it
                            // leaves columns 3, 20, 21, 30, 32 to 35 and 43 untouched.
                            SetdataGridViewRow(rowIndex, 1, "扫描WhatMiner");
                            // Unlike the previous probe this call is synchronous, and an exception
                            // from it goes straight to the ping-based catch below.
                            communicateInfo = new autoRouteLogin.shenma().GetInfo(rowIndex, ip);
                            // A null model here throws, and the ping-based catch below then runs.
                            if (!communicateInfo.model.Equals(""))
                            {
                                SetdataGridViewRow(rowIndex, 2, communicateInfo.model);
                                SetdataGridViewRow(rowIndex, 4, communicateInfo.hash);
                                SetdataGridViewRow(rowIndex, 5, communicateInfo.avghash);
                                SetdataGridViewRow(rowIndex, 6, communicateInfo.runtime);
                                SetdataGridViewRow(rowIndex, 7, communicateInfo.fault_code);

                                SetdataGridViewRow(rowIndex, 8, communicateInfo.sisc1);
                                SetdataGridViewRow(rowIndex, 9, communicateInfo.sisc2);
                                SetdataGridViewRow(rowIndex, 10, communicateInfo.sisc3);
                                // Same chain tally as above: banCount per empty chain, then
                                // minerCount once if any chain is empty.
                                if (communicateInfo.sisc1 == "0" || communicateInfo.sisc1 == null)
                                {
                                    Interlocked.Increment(ref banCount);
                                    SetLabelText_banNum(0, banCount.ToString());
                                }
                                if (communicateInfo.sisc2 == "0" || communicateInfo.sisc2 == null)
                                {
                                    SetLabelText_banNum(0, banCount.ToString());
                                    Interlocked.Increment(ref banCount);
                                }
                                if (communicateInfo.sisc3 == "0" || communicateInfo.sisc3 == null)
                                {
                                    SetLabelText_banNum(0, banCount.ToString());
                                    Interlocked.Increment(ref banCount);
                                }
                                if (communicateInfo.sisc1 == "0" || communicateInfo.sisc1 == null || communicateInfo.sisc2 == "0" || communicateInfo.sisc2 == null || communicateInfo.sisc3 == "0" || communicateInfo.sisc3 == null)
                                {
                                    Interlocked.Increment(ref minerCount);
                                    SetLabelText_minerNum(0, minerCount.ToString());
                                }

                                // No null guard is applied here, so a null hash throws and sends
                                // control to the ping-based catch.
                                if (!communicateInfo.hash.Equals("0"))
                                {
                                    communicateInfo.Minerstate = "正常";
                                    info = communicateInfo.Minerstate;
                                }

                                SetdataGridViewRow(rowIndex, 18, communicateInfo.fan1);
                                SetdataGridViewRow(rowIndex, 19, communicateInfo.fan2);
                                SetdataGridViewRow(rowIndex, 11, communicateInfo.frequency1);
                                SetdataGridViewRow(rowIndex, 12, communicateInfo.frequency2);
                                SetdataGridViewRow(rowIndex, 13, communicateInfo.frequency3);
                                SetdataGridViewRow(rowIndex, 14, communicateInfo.highestTemperature);
                                SetdataGridViewRow(rowIndex, 15, communicateInfo.temperature1);
                                SetdataGridViewRow(rowIndex, 16, communicateInfo.temperature2);
                                SetdataGridViewRow(rowIndex, 17, communicateInfo.temperature3);
                                SetdataGridViewRow(rowIndex, 22, communicateInfo.pool1);
                                SetdataGridViewRow(rowIndex, 23, communicateInfo.worker1);
                                SetdataGridViewRow(rowIndex, 24, communicateInfo.pool2);
                                SetdataGridViewRow(rowIndex, 25, communicateInfo.worker2);
                                SetdataGridViewRow(rowIndex, 26, communicateInfo.pool3);
                                SetdataGridViewRow(rowIndex, 27, communicateInfo.worker3);
                                SetdataGridViewRow(rowIndex, 28, communicateInfo.gujian);
                                SetdataGridViewRow(rowIndex, 29, communicateInfo.yingjian);
                                SetdataGridViewRow(rowIndex, 31, communicateInfo.mac);
                            }
                        }
                    }
                    catch
                    {
                        // Reached only when the WhatMiner probe throws. A machine that answers ping
                        // but has no model is marked as a read failure, and one that does not
                        // answer ping is marked unreachable.
                        if (pingRes)
                        {
                            // A device that answers ping keeps its status when a model was read.
                            // The status stays as set by the probes, which is the normal text if a
                            // non-zero hash was seen.
                            if (communicateInfo.model == "")
                            {
                                info = "获取异常";
                            }
                        }
                        else
                        {
                            // A device that does not answer ping is counted as unreachable at the
                            // end, whatever the probes returned.
                            info = "ping不通";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only exceptions from outside the nested tries reach here; the tallies below
                // still run with the fault_code and info values reached so far.
                Console.WriteLine(ex.Message);
            }

            //检测是否报警灭灯
            if (fault_code.Contains("Chain") || fault_code.Contains("板"))
            {
                // fault_code holds only the first probe's labels; the other probes write their
                // fault text straight to column 7 and do not affect these tallies. A "Chain" or
                // board label raises banCount and minerCount once each, in addition to any
                // per-chain counts from the fallback.
                Interlocked.Increment(ref banCount);
                Interlocked.Increment(ref minerCount);
            }
            // Every label is refreshed even when its counter did not change, so each finished scan
            // republishes the current totals.
            SetLabelText_banNum(0, banCount.ToString());
            SetLabelText_minerNum(0, minerCount.ToString());

            //检测是否报警灭灯(温度)
            if (fault_code.Contains("高温"))
            {
                // The high-temperature label appears in MINING_E15, the sweep "P:1" code and both
                // temperature-too-high variants.
                Interlocked.Increment(ref tempHighCount);
            }
            SetLabel_TempHighNum(0, tempHighCount.ToString());

            //检测是否报警灭灯(电源)
            if (fault_code.Contains("电源"))
            {
                // The power label appears in MINING_E9 and both power-lost variants, including the
                // low-temperature one.
                Interlocked.Increment(ref powerCount);
            }
            SetLabel_PowerNum(0, powerCount.ToString());

            //检测是否报警灭灯(风扇)
            if (fault_code.Contains("风扇"))
            {
                // The fan label appears in MINING_E7, the sweep "F:1" code, the fan-lost label and
                // the fan-status label.
                Interlocked.Increment(ref fanCount);
            }
            SetLabel_fanNum(0, fanCount.ToString());

            // A device counts as normal only when the first probe found no fault label and the
            // final status is the normal text. A fallback device with a non-zero hash also
            // qualifies, because fault_code stays empty on that path.
            if (fault_code == "" && info == "正常")
            {
                Interlocked.Increment(ref zhengchang);
            }
            SetLabel_zhengchang(0, zhengchang.ToString());

            // Counts only devices whose fallback probe threw and that did not answer the ping.
            if (info == "ping不通")
            {
                Interlocked.Increment(ref pingbutong);
            }
            SetLabel_pingbutong(0, pingbutong.ToString());
            
            // The final status replaces the stage text in column 1. It is empty when the fallback
            // read nothing and neither probe threw.
            SetdataGridViewRow(rowIndex, 1, info);
        }

    }
}
