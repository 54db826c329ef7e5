using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Management;
using System.Drawing.Imaging;
using System.Threading;
using System.Security.Cryptography;
using System.Windows.Forms;
using quaveDor.Communicator;
using System.Net.Http.Headers;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace autoRouteLogin
{
    public partial class GoldShell
    {
        /// <summary>
        /// There is no await in the body, so the whole method runs synchronously before the
        /// returned task completes.
        /// </summary>
        public async Task<CommunicateInfo> GetInfo(int rowIndex,string ip)
        {
            // Fields are filled step by step. Any step that is skipped or fails inside its own
            // catch leaves its fields at their defaults.
            CommunicateInfo info = new CommunicateInfo();
            try
            {
                string html = "";
                // The same helper and item are reused for every request below. Only URL changes,
                // so the cookie set after the first call rides on all of them.
                HttpHelper http = new HttpHelper();
                HttpItem item = new HttpItem()
                {
                    URL = "http://" + ip + "/mcb/status",//URL     必需项    
                    Method = "GET",
                    Timeout = 3000,
                    ReadWriteTimeout = 3000,
                    IsToLower = false,
                    Cookie = "",
                    UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/72.0.3626.81 Safari/537.36 SE 2.X MetaSr 1.0",
                    Accept = "*/*",
                    ContentType = "application/x-www-form-urlencoded",
                    Referer = "",
                    Allowautoredirect = false,
                    Postdata = "luci_username=admin&luci_password=admin",
                    ResultType = ResultType.String
                };
                //得到HTML代码
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);

                // The first request's body is used only for the timeout check; its cookie is
                // carried into the second request to the same URL.
                HttpResult result = http.GetHtml(item);
                html = result.Html;
                // A timed-out first request skips all parsing and reaches the bare throw below.
                if (html != "操作超时")
                {
                    item.Cookie = result.Cookie;
                    result = http.GetHtml(item);
                    html = result.Html;
                    // An empty status body returns info with no fields filled in.
                    if (html != "")
                    {
                        // Dynamic access on the parsed object yields null for a missing property,
                        // which is why the null checks below come before each ToString.
                        dynamic JsonObject = JsonConvert.DeserializeObject(html);
                        if (JsonObject.model != null)
                        {
                            info.model = JsonObject.model.ToString();
                        }
                        if (JsonObject.firmware != null)
                        {
                            info.gujian = JsonObject.firmware.ToString();
                        }
                        if (JsonObject.mcbversion != null)
                        {
                            info.yingjian = JsonObject.mcbversion.ToString();
                        }
                        if (JsonObject.hardware != null)
                        {
                            info.ruanjian = JsonObject.hardware.ToString();
                        }

                        item.URL = "http://" + ip + "/mcb/pools";//URL     必需项    
                        // If the pools request throws, html still holds the status object.
                        // JArray.Parse then fails on it, so the no-pool texts below overwrite the
                        // server-error code set here.
                        try
                        {
                            result = http.GetHtml(item);

                            html = result.Html;

                        }
                        catch (Exception e)
                        {
                            if (e.Message.Contains("500"))
                            {
                                info.fault_code = "启动中Server Error";
                            }
                        }
                        JsonObject = JsonConvert.DeserializeObject(html);
                        JArray Jarows = null;
                        try
                        {
                            // The parsed value is turned back into text and reparsed as an array.
                            // An empty body gives a null JsonObject, whose ToString throws here
                            // and lands in the no-pool branch.
                            Jarows = JArray.Parse(JsonObject.ToString());
                        }
                        catch (Exception e)
                        {
                            info.pool1 = "没有矿池，请检查矿池";
                            info.worker1 = "没有矿池，请检查矿池";
                            info.fault_code = "没有矿池，请检查矿池";

                        }

                        if(Jarows!=null)
                        {
                            // Only dragid 0, 1 and 2 fill pool slots 1 to 3. Other ids are
                            // ignored, and a repeated id keeps the last entry.
                            for (int i = 0; i < Jarows.Count; i++)
                            {
                                dynamic JsonObject1 = JsonConvert.DeserializeObject(Jarows[i].ToString());
                                if (JsonObject1.dragid.ToString().Equals("0"))
                                {
                                    info.pool1 = JsonObject1.url.ToString();
                                    info.worker1 = JsonObject1.user.ToString();
                                }
                                if (JsonObject1.dragid.ToString().Equals("1"))
                                {

                                    info.pool2 = JsonObject1.url.ToString();
                                    info.worker2 = JsonObject1.user.ToString();
                                }
                                if (JsonObject1.dragid.ToString().Equals("2"))
                                {

                                    info.pool3 = JsonObject1.url.ToString();
                                    info.worker3 = JsonObject1.user.ToString();
                                }

                            }
                        }
                       
                        item.URL = "http://" + ip + "/mcb/setting";
                        result = http.GetHtml(item);
                        html = result.Html;
                        JsonObject = JsonConvert.DeserializeObject(html);
                        // A missing name or select field makes ToString throw on null. This is
                        // outside any local catch, so GetInfo fails through the outer handler.
                        info.mac = JsonObject.name.ToString();

                        String selectStr = JsonObject.select.ToString();
                        // Only select values 0 to 3 set a mode. Any other value leaves workModel
                        // as it was.
                        if (selectStr.Equals("0"))
                        {
                            info.workModel = "强力模式";
                        }
                        if (selectStr.Equals("1"))
                        {
                            info.workModel = "平衡模式";
                        }
                        if (selectStr.Equals("2"))
                        {
                            info.workModel = "节能模式";
                        }
                        if (selectStr.Equals("3"))
                        {
                            info.workModel = "空闲模式";
                        }


                        String Blink = "";

                        // A missing ledcontrol makes ToString throw on null, leaving Blink empty.
                        // Only the exact text "False" shows the light as off; missing or any other
                        // value shows it as on.
                        try
                        {

                            Blink = JsonObject.ledcontrol.ToString();

                        }
                        catch (Exception e)
                        {


                        }
                        if (Blink == "False")
                        {

                            Blink = "灭灯●";
                        }
                        else
                        {
                            Blink = "亮灯○";

                        }
                        info.ledcontrol = Blink;










                        item.URL = "http://" + ip + "/mcb/algosetting";
                        result = http.GetHtml(item);
                        html = result.Html;

                        JsonObject = JsonConvert.DeserializeObject(html);


                        string algo_select = JsonObject.algo_select.ToString();

                        // The mode text is read after the select mapping. When select was not 0 to
                        // 3 it is null, and concatenation treats it as empty, giving for example
                        // "KDA：".
                        String workModel = info.workModel;
                        Jarows = JArray.Parse(JsonObject.algos.ToString());

                        String algosID = "";
                        String algosName = "";
                        // Every entry is scanned and the last one whose id equals algo_select
                        // wins. No match leaves algosName empty.
                        foreach (var j in Jarows)
                        {

                            dynamic JsonObject1 = JsonConvert.DeserializeObject(j.ToString());

                            algosID = JsonObject1.id.ToString();
                            if (algosID.Equals(algo_select))
                            {
                                algosName = JsonObject1.name.ToString();
                            }
                        }


                        // Names outside this list pass through unchanged into workModel.
                        if (algosName.Equals("autolykos2"))
                        {
                            algosName = "ERG";
                        }
                        else if (algosName.Equals("blake2b(SC)"))
                        {
                            algosName = "SC";
                        }
                        else if (algosName.Equals("blake2bsha3(HNS)"))
                        {
                            algosName = "HNS";
                        }
                        else if (algosName.Equals("blake2s(KDA)"))
                        {
                            algosName = "KDA";
                        }
                        else if (algosName.Equals("eaglesong(CKB)"))
                        {
                            algosName = "CKB";
                        }

                        // For example, algo_select "3" with entry name "blake2s(KDA)" and select
                        // "1" gives "KDA：平衡模式".
                        workModel = algosName + "：" + workModel;
                        info.workModel = workModel;
                        item.URL = "http://" + ip + "/mcb/cgminer?cgminercmd=devs";//URL     必需项    
                        // If this request throws, html still holds the algosetting body, so the
                        // data and status checks below run against that text.
                        try
                        {
                            result = http.GetHtml(item);
                            html = result.Html;
                        }
                        catch (Exception e)
                        {
                            if (e.Message.Contains("500"))
                            {
                                info.fault_code = "启动中Server Error";
                            }
                        }
                        double hash1 = 0;
                        double hash2 = 0;
                        double hash3 = 0;
                        double hash4 = 0;
                        double Speedtotal = 0;
                        // Failed board numbers are appended to this prefix. For example, boards 1
                        // and 3 give "板坏13".
                        string diaoban = "板坏";
                        string highestTemp = "0";
                        String temp1 = "0";
                        String temp2 = "0";
                        String temp3 = "0";
                        String temp4 = "0";

                        // This is a substring test on the whole body, not a check for a JSON key
                        // named data.
                        if (html.Contains("data"))
                        {
                            JsonObject = JsonConvert.DeserializeObject(html);
                            Jarows = JArray.Parse(JsonObject.data.ToString());

                            foreach (var j in Jarows)
                            {

                                dynamic JsonObject1 = JsonConvert.DeserializeObject(j.ToString());

                                JsonObject1.hashrate.ToString();
                                string id = JsonObject1.id.ToString();
                                string minerstatus = JsonObject1.minerstatus.ToString();

                                string fanspeed = JsonObject1.fanspeed.ToString();
                                // fanspeed arrives as parts separated by '/', with an "rpm"
                                // suffix. For example, "3600/3620/3580/3610rpm" fills fan1 to
                                // fan4. Split counts other than 2 or 4 leave the fans untouched,
                                // and each entry overwrites the previous one's values.
                                fanspeed = fanspeed.Replace("rpm", "");
                                string[] split = fanspeed.Split('/');
                                if (split.Length == 2)
                                {
                                    info.fan1 = split[0].Trim();
                                    info.fan2 = split[1].Trim();
                                }
                                if (split.Length == 4)
                                {
                                    info.fan1 = split[0].Trim();
                                    info.fan2 = split[1].Trim();
                                    info.fan3 = split[2].Trim();
                                    info.fan4 = split[3].Trim();
                                }

                                string time = "";
                                if (id.Equals("0"))
                                {
                                    hash1 = JsonObject1.hashrate;
                                    info.frequency1 = JsonObject1.hashrate.ToString();
                                    temp1 = JsonObject1.temp.ToString().Replace(" °C", "");
                                    info.temperature1 = temp1;
                                    time = JsonObject1.time.ToString();
                                }
                                if (id.Equals("1"))
                                {
                                    hash2 = JsonObject1.hashrate;
                                    info.frequency2 = JsonObject1.hashrate.ToString();
                                    temp2 = JsonObject1.temp.ToString().Replace(" °C", "");
                                    info.temperature2 = temp2;
                                    if (time.Equals(""))
                                    {
                                        time = JsonObject1.time.ToString();
                                    }
                                }
                                if (id.Equals("2"))
                                {
                                    hash3 = JsonObject1.hashrate;
                                    info.frequency3 = JsonObject1.hashrate.ToString();
                                    temp3 = JsonObject1.temp.ToString().Replace(" °C", "");
                                    info.temperature3 = temp3;
                                    if (time.Equals(""))
                                    {
                                        time = JsonObject1.time.ToString();
                                    }
                                }
                                if (id.Equals("3"))
                                {
                                    hash4 = JsonObject1.hashrate;
                                    info.frequency4 = JsonObject1.hashrate.ToString();
                                    temp4 = JsonObject1.temp.ToString().Replace(" °C", "");
                                    info.temperature4 = temp4;
                                    if (time.Equals(""))
                                    {
                                        time = JsonObject1.time.ToString();
                                    }
                                }
                                // runtime is overwritten on every entry because time is declared
                                // inside the loop. It ends as the last entry's time, or empty when
                                // that entry's id is not 0 to 3.
                                info.runtime = time;
                            }
                            try
                            {
                                // Each board that was not reported keeps "0", so the maximum is
                                // taken over real readings and zeros. For example, 65, 71, 0, 0
                                // gives 71. A non-numeric temperature throws here and skips
                                // setting highestTemperature entirely.
                                if (double.Parse(highestTemp) < double.Parse(temp1))
                                {
                                    highestTemp = temp1;
                                }
                                if (double.Parse(highestTemp) < double.Parse(temp2))
                                {
                                    highestTemp = temp2;
                                }
                                if (double.Parse(highestTemp) < double.Parse(temp3))
                                {
                                    highestTemp = temp3;
                                }
                                if (double.Parse(highestTemp) < double.Parse(temp4))
                                {
                                    highestTemp = temp4;
                                }
                                info.highestTemperature = highestTemp;
                            }
                            catch (Exception e)
                            {

                            }


                            // Boards missing from the data array contribute 0 to the total.
                            Speedtotal = hash1 + hash2 + hash3 + hash4;
                            info.hash = Speedtotal.ToString();
                        }
                        // The status checks run as raw substring matches on whichever body html
                        // last held, and the first match wins. A body holding "status":0 for any
                        // board takes this branch even when another board reports 1, 2 or 4.
                        if (html.Contains("\"status\":0"))
                        {
                            info.fault_code = "外网连接失败";
                            info.Minerstate = "检查矿池和网络，尝试重启";
                        }
                        else if (html.Contains("\"status\":1")) {

                            info.fault_code = "风扇启动失败";
                            info.Minerstate = "检查风扇";
                            string token = "";
                            string resultstr = "";

                            // The debug log needs a bearer token from Login. If login or the
                            // request fails, resultstr stays empty and only the message is written
                            // out.
                            string url = "http://" + ip + "/dbg/monitorlog";
                            string Referer = "http://" + ip + "/";
                            try
                            {
                                token = Login(ip);
                                resultstr = sendGet(url, "", Referer, ip, "Bearer " + token);


                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message);
                            }


                            // Only the last 200 characters of the log are kept, then cut after the
                            // last "[Xminerd]" tag. A log shorter than 200 leaves lastChars empty,
                            // and the fan parsing below runs on an empty string.
                            int numChars = 200; // 你想要获取的字符数量
                            string lastChars = "";
                            if (resultstr.Length >= numChars)
                            {
                                lastChars = GetLastNCharacters(resultstr, numChars);
                                resultstr = null;
                                lastChars = GetStringAfterLastOccurrence(lastChars, "[Xminerd]");
                            }
                            else
                            {
                                Console.WriteLine("字符串长度小于需要获取的字符数量");
                            }
                            Console.WriteLine(lastChars);
                            resultstr = null;
                            string fan1 = "";
                            string fan2= "";
                            string fan3 = "";
                            string fan4 = "";
                            string fanstr = "";
                            // The presence of "fan3" in the log tail chooses between the four-fan
                            // and the two-fan tag layout.
                            if (lastChars.Contains("fan3"))
                            {

                                fan1 = SubstringBetweenTags(lastChars,"fan0:(100,", ")  fan1:(").Trim();
                                fan2 = SubstringBetweenTags(lastChars, "fan1:(100,", ")  fan2:(").Trim();
                                fan3 = SubstringBetweenTags(lastChars, "fan2:(100,", ")  fan3:(").Trim();
                                fan4 = SubstringBetweenTags(lastChars, "fan3:(100,", ")  . fan status").Trim();
                                info.fan1 = fan1;
                                info.fan2 = fan2;
                                info.fan3 = fan3;
                                info.fan4 = fan4;
                                if (!fan1.Equals(""))
                                {
                                    // A fan is flagged when it reads below 2200 rpm or the log
                                    // names it in a fan status line. For example, fan1 "1800" and
                                    // fan2 "3000" give fanstr "1", shown as "风扇1". There is no
                                    // local catch, so a reading that is not an integer makes
                                    // int.Parse throw out of GetInfo.
                                    if (int.Parse(fan1) < 2200 || lastChars.Contains("fan status: 1"))
                                    {
                                        fanstr += "1";
                                    }
                                    if (int.Parse(fan2) < 2200 || lastChars.Contains("fan status: 2"))
                                    {
                                        fanstr += "2";
                                    }
                                    if (int.Parse(fan3) < 2200 || lastChars.Contains("fan status: 3"))
                                    {
                                        fanstr += "3";
                                    }
                                    if (int.Parse(fan4) < 2200 || lastChars.Contains("fan status: 4"))
                                    {
                                        fanstr += "4";
                                    }
                                }
                            }
                            else {

                                
                                fan1 = SubstringBetweenTags(lastChars,"fan0:(100,", ")  fan1:(").Trim();
                                fan2 = SubstringBetweenTags(lastChars, "fan1:(100,", ")  . fan status").Trim();
                                info.fan1 = fan1;
                                info.fan2 = fan2;
                                if (!fan1.Equals(""))
                                {
                                    if (int.Parse(fan1) < 2200 || lastChars.Contains("fan status: 1"))
                                    {
                                        fanstr += "1";
                                    }
                                    if (int.Parse(fan2) < 2200 || lastChars.Contains("fan status: 2"))
                                    {
                                        fanstr += "2";
                                    }

                                }
                            }
                            // When no fan is flagged, fault_code and Minerstate keep the fan-start
                            // texts set when this branch began.
                            if (!fanstr.Equals(""))
                            {
                                fanstr = "风扇" + fanstr;
                                info.Minerstate = fanstr;
                                info.fault_code = fanstr;
                            }

                        }
                        else if (html.Contains("\"status\":2") || html.Contains("\"status\":3"))
                        {

                            string token = "";
                            string resultstr = "";

                            // On login or request failure resultstr stays empty, and the tag
                            // searches below run on an empty string.
                            string url = "http://" + ip + "/dbg/minerinfo";
                            string Referer = "http://" + ip + "/";
                            try
                            {
                                token = Login(ip);
                                resultstr = sendGet(url, "", Referer, ip, "Bearer " + token);


                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message);
                            }


                            try
                            {

                                resultstr = GetStringAfterLastOccurrence(resultstr, "[STATUS]");

                                // The board count is read from the text between "[Msg] => " and
                                // "PGA(s)". The branches below test it with Contains("3") and
                                // Equals("4").
                                string HashPcbCount = SubstringBetweenTags(resultstr, "[Msg] => ", "PGA(s)").Trim();



                                string Status1 = "";
                                string rebootcnt1 = "";
                                string Status2 = "";
                                string rebootcnt2 = "";
                                string Status3 = "";
                                string rebootcnt3 = "";
                                string Status4 = "";
                                string rebootcnt4 = "";
                                //带3块板子的矿机
                                if (HashPcbCount.Contains("3"))
                                {
                                    string PGA = SubstringBetweenTags(resultstr, "[PGA] => 0", "[PGA] => 1").Trim();

                                    Status1 = SubstringBetweenTags(PGA, "[Status] => ", "[Device Elapsed]").Trim();
                                    rebootcnt1 = SubstringBetweenTags(PGA, "[rebootcnt] => ", "[hwerr-ration]").Trim();
                                    // The reboot count text can carry a literal backslash-n
                                    // sequence. Only the part before it is kept so int.Parse below
                                    // gets just the digits.
                                    if (rebootcnt1.Contains("\\n"))
                                    {
                                        string[] rebootcnt1split = rebootcnt1.Split(new string[] { "\\n" }, StringSplitOptions.None);
                                        rebootcnt1 = rebootcnt1split[0];
                                    }

                                    PGA = SubstringBetweenTags(resultstr, "[PGA] => 1", "[PGA] => 2").Trim();

                                    Status2 = SubstringBetweenTags(PGA, "[Status] => ", "[Device Elapsed]").Trim();
                                    rebootcnt2 = SubstringBetweenTags(PGA, "[rebootcnt] => ", "[hwerr-ration]").Trim();
                                    if (rebootcnt2.Contains("\\n"))
                                    {
                                        string[] rebootcnt2split = rebootcnt2.Split(new string[] { "\\n" }, StringSplitOptions.None);
                                        rebootcnt2 = rebootcnt2split[0];
                                    }
                                    // With three boards there is no fourth PGA marker, so the last
                                    // section runs to the end of the text.
                                    PGA = GetStringAfterLastOccurrence(resultstr, "[PGA] => 2").Trim();

                                    Status3 = SubstringBetweenTags(PGA, "[Status] => ", "[Device Elapsed]").Trim();
                                    rebootcnt3 = SubstringBetweenTags(PGA, "[rebootcnt] => ", "[hwerr-ration]").Trim();
                                    if (rebootcnt3.Contains("\\n"))
                                    {
                                        string[] rebootcnt3split = rebootcnt3.Split(new string[] { "\\n" }, StringSplitOptions.None);
                                        rebootcnt3 = rebootcnt3split[0];
                                    }
                                }
                                if (HashPcbCount.Equals("4"))
                                {
                                    string PGA = SubstringBetweenTags(resultstr, "[PGA] => 0", "[PGA] => 1").Trim();

                                    Status1 = SubstringBetweenTags(PGA, "[Status] => ", "[Device Elapsed]").Trim();
                                    rebootcnt1 = SubstringBetweenTags(PGA, "[rebootcnt] => ", "[hwerr-ration]").Trim();
                                    if (rebootcnt1.Contains("\\n"))
                                    {
                                        string[] rebootcnt1split = rebootcnt1.Split(new string[] { "\\n" }, StringSplitOptions.None);
                                        rebootcnt1 = rebootcnt1split[0];
                                    }
                                    PGA = SubstringBetweenTags(resultstr, "[PGA] => 1", "[PGA] => 2").Trim();
                                    Status2 = SubstringBetweenTags(PGA, "[Status] => ", "[Device Elapsed]").Trim();
                                    rebootcnt2 = SubstringBetweenTags(PGA, "[rebootcnt] => ", "[hwerr-ration]").Trim();
                                    if (rebootcnt2.Contains("\\n"))
                                    {
                                        string[] rebootcnt2split = rebootcnt2.Split(new string[] { "\\n" }, StringSplitOptions.None);
                                        rebootcnt2 = rebootcnt2split[0];
                                    }
                                    PGA = SubstringBetweenTags(resultstr, "[PGA] => 2", "[PGA] => 3").Trim();
                                    Status3 = SubstringBetweenTags(PGA, "[Status] => ", "[Device Elapsed]").Trim();
                                    rebootcnt3 = SubstringBetweenTags(PGA, "[rebootcnt] => ", "[hwerr-ration]").Trim();
                                    if (rebootcnt3.Contains("\\n"))
                                    {
                                        string[] rebootcnt3split = rebootcnt3.Split(new string[] { "\\n" }, StringSplitOptions.None);
                                        rebootcnt3 = rebootcnt3split[0];
                                    }
                                    PGA = GetStringAfterLastOccurrence(resultstr, "[PGA] => 3").Trim();
                                    Status4 = SubstringBetweenTags(PGA, "[Status] => ", "[Device Elapsed]").Trim();
                                    rebootcnt4 = SubstringBetweenTags(PGA, "[rebootcnt] => ", "[hwerr-ration]").Trim();
                                    if (rebootcnt4.Contains("\\n"))
                                    {
                                        string[] rebootcnt4split = rebootcnt4.Split(new string[] { "\\n" }, StringSplitOptions.None);
                                        rebootcnt4 = rebootcnt4split[0];
                                    }
                                }
                                // fault_code is reset to normal first and is replaced only when a
                                // board qualifies. A board counts as failed if its Status contains
                                // "Dead", or if its reported hashrate text is "0" and its reboot
                                // count is above 10. For example, frequency2 "0" and rebootcnt2
                                // "12" give "板坏2". A board whose reboot count was not found is
                                // never checked, even if Dead.
                                info.fault_code = "正常";
                                if (!rebootcnt1.Equals(""))
                                {
                                    if (  Status1.Contains("Dead") || (info.frequency1 == "0" && int.Parse(rebootcnt1) > 10))
                                    {
                                        diaoban += "1";
                                        info.fault_code = diaoban;
                                    }
                                }
                                if (!rebootcnt2.Equals(""))
                                {
                                    if ( Status2.Contains("Dead") || (info.frequency2 == "0" && int.Parse(rebootcnt2) > 10))
                                    {
                                        diaoban += "2";
                                        info.fault_code = diaoban;
                                    }
                                }
                                if (!rebootcnt3.Equals(""))
                                {
                                    if ( Status3.Contains("Dead") || (info.frequency3 == "0" && int.Parse(rebootcnt3) > 10))
                                    {
                                        diaoban += "3";
                                        info.fault_code = diaoban;
                                    }
                                }
                                if (!rebootcnt4.Equals(""))
                                {
                                    if ( Status4.Contains("Dead") || (info.frequency4 == "0" && int.Parse(rebootcnt4) > 10))
                                    {
                                        diaoban += "4";
                                        info.fault_code = diaoban;
                                    }
                                }

                            }
                            catch (Exception e) {
                                Console.WriteLine(e);
                            }
                        }
                        else if (html.Contains("\"status\":4")) {
                            info.fault_code = "高温";
                            info.Minerstate = "高温";
                        }
                        else if (html.Contains("(500)")) {
                            info.fault_code = "启动中";
                            info.Minerstate = "启动中";
                        }
   
                        // The network request has its own catch, so a failure here still returns
                        // the fields gathered so far.
                        item.URL = "http://" + ip + "/mcb/ip";
                        try
                        {
                            result = http.GetHtml(item);
                            html = result.Html;
                            JsonObject = JsonConvert.DeserializeObject(html);
                            string DHCPstr = JsonObject.useDHCP.ToString();
                            if (DHCPstr.Equals("False"))
                            {
                                info.ipstate = "Static";
                            }
                            else
                            {
                                info.ipstate = "DHCP";
                            }
                            // setIP is a nested object, reparsed so its fields can be read the
                            // same way.
                            JsonObject = JsonConvert.DeserializeObject(JsonObject.setIP.ToString());
                            if (JsonObject.DNS1 != null)
                            {
                                info.dns = JsonObject.DNS1.ToString();
                            }
                            if (JsonObject.Subnetmask != null)
                            {
                                info.network = JsonObject.Subnetmask.ToString();
                            }
                            if (JsonObject.Router != null)
                            {
                                info.gateway = JsonObject.Router.ToString();
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.ToString());
                        }
                    }
                }
                else
                {
                    throw new Exception();
                }

                return info;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // The rethrown exception carries only the message text, without the original as an
                // inner exception, so the full exception is written out first.
                throw new Exception(ex.Message);
            }

        }

    }
}
