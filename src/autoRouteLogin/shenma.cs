using quaveDor.Communicator;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
namespace autoRouteLogin
{
    public class shenma
    {
        // Installed for the whole process: a miner, dialled by its address, answers with its own
        // self-signed certificate; every other host's certificate must check out.
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            // The second operand is true only when the request was addressed by a literal IP, so a
            // host name still needs a chain with no policy errors.
            return errors == System.Net.Security.SslPolicyErrors.None || (sender is HttpWebRequest request && IPAddress.TryParse(request.RequestUri.Host, out _));
        }

        public CommunicateInfo GetInfo(int rowIndex, string ip)
        {
            CommunicateInfo i_CommunicateInfo = new CommunicateInfo();
            try
            {
                string tempStr = "";
                HttpHelper http = new HttpHelper();

                //避免出现SSL/TLS安全通道错误
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);

                HttpItem item;
                HttpResult result;

                //获得Cookie
                item = new HttpItem()
                {
                    URL = "https://" + ip + "/cgi-bin/luci/", //URL  必需项  
                    Method = "POST", //URL     可选项 默认为Get  
                    Timeout = 3000, //连接超时时间     可选项默认为100000  
                    ReadWriteTimeout = 3000,//写入Post数据超时时间     可选项默认为30000  
                    IsToLower = false,//得到的HTML代码是否转成小写     可选项默认转小写  
                    Cookie = "",//字符串Cookie     可选项  
                    UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/72.0.3626.81 Safari/537.36 SE 2.X MetaSr 1.0",//用户的浏览器类型，版本，操作系统     可选项有默认值  
                    Accept = "*/*",//    可选项 默认  
                    ContentType = "application/x-www-form-urlencoded",//返回类型    可选项有默认值  
                    Referer = "",//来源URL     可选项  
                    Allowautoredirect = false,//是否根据３０１跳转     可选项  
                    Postdata = "luci_username=admin&luci_password=admin",//Post数据     可选项GET时不需要写  
                    ResultType = ResultType.String,//返回数据类型，是Byte还是String  
                };
                result = http.GetHtml(item);
                string html = result.Html;
                // The page text is compared with this timeout text rather than a status code. When
                // it matches, the else branch throws and the outer catch turns that into the
                // caller's exception.
                if (html != "操作超时")
                {
                    // The first POST only logs in. The same item, now carrying the session cookie,
                    // is posted again so the reply is the status page the regexes below read.
                    item.Cookie = result.Cookie;
                    //用Cookie登录获取数据
                    result = http.GetHtml(item);
                    html = result.Html;
                    // An empty status page is not an error. The method then returns an object
                    // whose fields were never set, and does not throw.
                    if (html != "")
                    {
                        String hash = "0";
                        String fan1 = "0";
                        String fan2 = "0";
                        //正则表达式，得到指定内容
                        Regex re;
                        Match mc;

                        string str_Model = "";
                        string str_Gujian = "";
                        string str_Yingjian = "";
                        string str_macaddr = "";

                        // A regex that does not match gives an empty group value. That is why hash
                        // keeps "0" when the field is missing, and avghash is the same string.
                        re = new Regex("cbid.table.1.mhsav\" value=\"(.+)\" />");
                        mc = re.Match(html);
                        if (mc.Groups[1].Value != "")
                            hash = mc.Groups[1].Value;
                        i_CommunicateInfo.hash = (hash);
                        i_CommunicateInfo.avghash = hash;

                        // (.+) is greedy and '.' stops at a newline, so the capture runs to the
                        // last "\" />" on that line. One input per line gives just its value.
                        re = new Regex("cbid.table.1.fanspeedin\" value=\"(.+)\" />");
                        mc = re.Match(html);
                        // Thousands separators are dropped, e.g. "4,320" becomes "4320". A missing
                        // field leaves "" here, not "0".
                        fan1 = mc.Groups[1].Value.Replace(",", "");
                        i_CommunicateInfo.fan1 = (fan1);

                        re = new Regex("cbid.table.1.fanspeedout\" value=\"(.+)\" />");
                        mc = re.Match(html);
                        fan2 = mc.Groups[1].Value.Replace(",", "");
                        i_CommunicateInfo.fan2 = (fan2);

                        re = new Regex("cbid.table.1.elapsed\" value=\"(.+)\" />");
                        mc = re.Match(html);
                        tempStr = mc.Groups[1].Value;
                        i_CommunicateInfo.runtime = tempStr;
                        // All three default to "0" and are replaced only by a non-empty match, so
                        // the double.Parse calls below always get at least "0".
                        i_CommunicateInfo.temperature1 = "0";
                        i_CommunicateInfo.temperature2 = "0";
                        i_CommunicateInfo.temperature3 = "0";
                        // Rows 1 to 3 are read in a single pass. For each row index the code fills
                        // that row's temperature, average frequency, pool URL, user and effective
                        // chip count.
                        for (int i = 0; i < 3; i++)
                        {
                            re = new Regex("cbid.table." + (i + 1).ToString() + ".temp\" value=\"(.+)\" />");
                            mc = re.Match(html);
                            if (i == 0)
                            {
                                if (mc.Groups[1].Value != "")
                                {
                                    i_CommunicateInfo.temperature1 = (mc.Groups[1].Value);
                                }
                            }
                            else if (i == 1)
                            {
                                if (mc.Groups[1].Value != "")
                                {
                                    i_CommunicateInfo.temperature2 = (mc.Groups[1].Value);
                                }
                            }
                            else if (i == 2)
                            {
                                if (mc.Groups[1].Value != "")
                                {
                                    i_CommunicateInfo.temperature3 = (mc.Groups[1].Value);
                                }
                            }

                            // Recomputed on every pass. The value left after the third pass is the
                            // largest of the three temperatures, kept as the original string, e.g.
                            // "65.5", "70", "0" gives "70". If none is above 0 it stays "0".
                            i_CommunicateInfo.highestTemperature = "0";
                            // A value double.Parse cannot read stops the comparison at that point.
                            // The maximum found so far is kept and nothing is thrown.
                            try
                            {
                                if (double.Parse(i_CommunicateInfo.temperature1) > double.Parse(i_CommunicateInfo.highestTemperature))
                                {
                                    i_CommunicateInfo.highestTemperature = i_CommunicateInfo.temperature1;
                                }
                                if (double.Parse(i_CommunicateInfo.temperature2) > double.Parse(i_CommunicateInfo.highestTemperature))
                                {
                                    i_CommunicateInfo.highestTemperature = i_CommunicateInfo.temperature2;
                                }
                                if (double.Parse(i_CommunicateInfo.temperature3) > double.Parse(i_CommunicateInfo.highestTemperature))
                                {
                                    i_CommunicateInfo.highestTemperature = i_CommunicateInfo.temperature3;
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                            // Unlike the temperatures, these fields get "" when the row is
                            // missing, not "0".
                            re = new Regex("cbid.table." + (i + 1).ToString() + ".freqs_avg\" value=\"(.+)\" />");
                            mc = re.Match(html);
                            if (i == 0)
                            {
                                i_CommunicateInfo.frequency1 = (mc.Groups[1].Value);
                            }
                            else if (i == 1)
                            {
                                i_CommunicateInfo.frequency2 = (mc.Groups[1].Value);
                            }
                            else if (i == 2)
                            {
                                i_CommunicateInfo.frequency3 = (mc.Groups[1].Value);
                            }

                            re = new Regex("cbid.table." + (i + 1).ToString() + ".url\" value=\"(.+)\" />");
                            mc = re.Match(html);
                            if (i == 0)
                            {
                                i_CommunicateInfo.pool1 = (mc.Groups[1].Value);
                            }
                            else if (i == 1)
                            {
                                i_CommunicateInfo.pool2 = (mc.Groups[1].Value);
                            }
                            else if (i == 2)
                            {
                                i_CommunicateInfo.pool3 = (mc.Groups[1].Value);
                            }

                            re = new Regex("cbid.table." + (i + 1).ToString() + ".user\" value=\"(.+)\" />");
                            mc = re.Match(html);
                            if (i == 0)
                            {
                                i_CommunicateInfo.worker1 = (mc.Groups[1].Value);
                            }
                            else if (i == 1)
                            {
                                i_CommunicateInfo.worker2 = (mc.Groups[1].Value);
                            }
                            else if (i == 2)
                            {
                                i_CommunicateInfo.worker3 = (mc.Groups[1].Value);
                            }
                            re = new Regex("cbid.table." + (i + 1).ToString() + ".effective_chips\" value=\"(.+)\" />");
                            mc = re.Match(html);
                            if (i == 0)
                            {
                                i_CommunicateInfo.sisc1 = (mc.Groups[1].Value);
                            }
                            else if (i == 1)
                            {
                                i_CommunicateInfo.sisc2 = (mc.Groups[1].Value);
                            }
                            else if (i == 2)
                            {
                                i_CommunicateInfo.sisc3 = (mc.Groups[1].Value);
                            }
                        }
                        //故障代码
                        String fault_code = "";
                        int kk = 0;
                        re = new Regex("cbid.table." + (kk + 1).ToString() + ".code\" value=\"(.+)\" />");
                        mc = re.Match(html);
                        // The probe above only decides whether to enter. The loop re-reads row 1
                        // itself, and its last pass finds the empty row, adds nothing and ends.
                        while (!mc.Groups[1].Value.Equals(""))
                        {
                            re = new Regex("cbid.table." + (kk + 1).ToString() + ".code\" value=\"(.+)\" />");
                            mc = re.Match(html);
                            Console.WriteLine(mc.Groups[1].Value);
                            if (!mc.Groups[1].Value.Equals(""))
                            {
                                if (fault_code == "")
                                {
                                    fault_code = mc.Groups[1].Value;
                                }
                                else
                                {
                                    fault_code = fault_code + "-" + mc.Groups[1].Value;
                                }
                            }
                            else
                            {

                            }
                            kk++;
                        }
                        i_CommunicateInfo.fault_code = (fault_code.Trim());

                        //获取MAC
                        item.URL = "https://" + ip + "/cgi-bin/luci/admin/network/iface_status/lan";
                        result = http.GetHtml(item);
                        html = result.Html;

                        // Greedy up to the last comma, then cut at the first comma and strip
                        // quotes. For example, '"macaddr":"00:11:22:33:44:55","mtu":1500,'
                        // captures '00:11:22:33:44:55","mtu":1500', which becomes
                        // 00:11:22:33:44:55.
                        re = new Regex("\"macaddr\":\"(.+),");
                        tempStr = re.Match(html).Groups[1].Value;
                        str_macaddr = tempStr.Split(new char[2] {
              ',',
              ','
            })[0].Replace('"', ' ').Trim();
                        i_CommunicateInfo.mac = (str_macaddr);

                        //获取机型
                        item.URL = "https://" + ip + "/cgi-bin/luci/admin/status/overview";
                        result = http.GetHtml(item);
                        html = result.Html;

                        //微矿机型处理
                        re = new Regex("主机型号</td><td>(.+)</td>");
                        str_Model = re.Match(html).Groups[1].Value;
                        if (string.IsNullOrEmpty(str_Model))
                        {
                            re = new Regex("<td width=\"33%\">Model</td><td>(.*?)</td></tr>");
                            str_Model = re.Match(html).Groups[1].Value;
                        }
                        i_CommunicateInfo.model = (str_Model);

                        //微矿固件
                        re = new Regex("固件版本</td><td>(.+)</td>");
                        str_Gujian = re.Match(html).Groups[1].Value;


                        if (string.IsNullOrEmpty(str_Gujian))
                        {
                            re = new Regex("<td width=\"33%\">Firmware Version</td><td>(.*?)</td></tr>");
                            str_Gujian = re.Match(html).Groups[1].Value;
                        }
                        i_CommunicateInfo.gujian = (str_Gujian);

                        //微矿硬件
                        re = new Regex("主机名</td><td>(.+)</td>");
                        str_Yingjian = re.Match(html).Groups[1].Value;


                        if (string.IsNullOrEmpty(str_Yingjian))
                        {
                            re = new Regex("<td width=\"33%\">Hostname</td><td>(.*?)</td></tr>");
                            str_Yingjian = re.Match(html).Groups[1].Value;
                        }

                        i_CommunicateInfo.yingjian = (str_Yingjian);

                    }
                }
                else
                {
                    throw new Exception();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Only the message is passed on. The original exception type and stack trace are
                // written to the console above and go no further.
                throw new Exception(ex.Message);
            }

            return i_CommunicateInfo;
        }

        /// <summary>
        /// Logs in, reads the form token and posts the reboot call. Any failure is only printed, so
        /// the caller cannot tell whether the reboot was sent.
        /// </summary>
        public void Restart(string ip)
        {
            string token = "";
            //获取token使用的控件
            Regex re;
            Match mc;
            //获取随机数
            Random ran = new Random();
            // Random.Next excludes the upper bound, so this is always nine digits, 100000000 to
            // 999999998. It becomes the "_" parameter, e.g. "_=0.0123456789".
            String randomNumber = ran.Next(100000000, 999999999).ToString();

            HttpHelper http = new HttpHelper();

            HttpItem item = new HttpItem()
            {
                URL = "https://" + ip + "/cgi-bin/luci/", //URL  必需项  
                Method = "POST", //URL     可选项 默认为Get  
                Timeout = 5000, //连接超时时间     可选项默认为100000  
                ReadWriteTimeout = 30000,//写入Post数据超时时间     可选项默认为30000  
                IsToLower = false,//得到的HTML代码是否转成小写     可选项默认转小写  
                Cookie = "",//字符串Cookie     可选项  
                UserAgent = "Mozilla/5.0 (Windows NT 10.0; Win64; x64; rv:61.0) Gecko/20100101 Firefox/61.0",//用户的浏览器类型，版本，操作系统     可选项有默认值  
                Accept = "*/*",//    可选项 默认  
                ContentType = "application/x-www-form-urlencoded",//返回类型    可选项有默认值  
                Referer = "",//来源URL     可选项  
                Allowautoredirect = false,//是否根据３０１跳转     可选项  
                Postdata = "luci_username=admin&luci_password=admin",//Post数据     可选项GET时不需要写  
                ResultType = ResultType.String,//返回数据类型，是Byte还是String  
            };

            //避免出现SSL/TLS安全通道错误
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);

            //第一次请求  获取token，cookie
            try
            {
                HttpResult result = http.GetHtml(item);
                string html = result.Html;
                //获取cookie
                item.Cookie = result.Cookie;
                //判断是否获取成功
                if (html != "")
                {

                    re = new Regex("name=\"token\" value=\"(.+)\" />");
                    mc = re.Match(html);
                    // When the login page is empty or has no token, token stays "" and the reboot
                    // is still posted.
                    token = mc.Groups[1].Value;
                }

                item.Method = "Post";
                item.Postdata = "token=" + token + "&_=0.0" + randomNumber;
                item.URL = "https://" + ip + "/cgi-bin/luci//admin/system/reboot/call";
                http.GetHtml(item);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Logs in, reads the token and restarts the network and wireless services. All exceptions
        /// are swallowed by both catch blocks.
        /// </summary>
        public void SetIP(string currIp, string newIp, string netmask, string gateway, string dnsServers, string ipMode)
        {
            try
            {
                string token = "";

                //获取token使用的控件
                Regex re;
                Match mc;


                HttpHelper http = new HttpHelper();

                HttpItem item = new HttpItem()
                {
                    URL = "https://" + currIp + "/cgi-bin/luci/", //URL  必需项  
                    Method = "POST", //URL     可选项 默认为Get  
                    Timeout = 5000, //连接超时时间     可选项默认为100000  
                    ReadWriteTimeout = 30000,//写入Post数据超时时间     可选项默认为30000  
                    IsToLower = false,//得到的HTML代码是否转成小写     可选项默认转小写  
                    Cookie = "",//字符串Cookie     可选项  
                    UserAgent = "Mozilla/5.0 (Windows NT 10.0; Win64; x64; rv:61.0) Gecko/20100101 Firefox/61.0",//用户的浏览器类型，版本，操作系统     可选项有默认值  
                    Accept = "*/*",//    可选项 默认  
                    ContentType = "application/x-www-form-urlencoded",//返回类型    可选项有默认值  
                    Referer = "",//来源URL     可选项  
                    Allowautoredirect = false,//是否根据３０１跳转     可选项  
                    Postdata = "luci_username=admin&luci_password=admin",//Post数据     可选项GET时不需要写  
                    ResultType = ResultType.String,//返回数据类型，是Byte还是String  
                };

                //避免出现SSL/TLS安全通道错误
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);

                //第一次请求  获取token，cookie
                try
                {
                    HttpResult result = http.GetHtml(item);
                    string html = result.Html;
                    //获取cookie
                    item.Cookie = result.Cookie;



                    //判断是否获取成功
                    if (html != "")
                    {

                        re = new Regex("name=\"token\" value=\"(.+)\" />");
                        mc = re.Match(html);
                        token = mc.Groups[1].Value;
                    }

                    item.Method = "Post";






                    // The "_" value here is a fixed literal, unlike the random one in Restart and
                    // SetPool.
                    item.Postdata = "token=" + token + "&_=0.08632308832197877";
                    item.URL = "https://" + currIp + "/cgi-bin/luci/servicectl/restart/network,wireless";

                    http.GetHtml(item);


                }
                catch (Exception)
                {


                }

            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// The order matters. The first post switches the lan protocol to dhcp, the second submits
        /// the DHCP form with Save, the third submits it again with Apply, and SetIP then restarts
        /// the network services.
        /// </summary>
        public void ChangeIPDHCP(string currIp, string newIp, string netmask, string gateway, string dnsServers, string ipMode)
        {
            try
            {
                string token = "";

                //获取token使用的控件
                Regex re;
                Match mc;


                HttpHelper http = new HttpHelper();

                HttpItem item = new HttpItem()
                {
                    URL = "https://" + currIp + "/cgi-bin/luci/", //URL  必需项  
                    Method = "POST", //URL     可选项 默认为Get  
                    Timeout = 5000, //连接超时时间     可选项默认为100000  
                    ReadWriteTimeout = 30000,//写入Post数据超时时间     可选项默认为30000  
                    IsToLower = false,//得到的HTML代码是否转成小写     可选项默认转小写  
                    Cookie = "",//字符串Cookie     可选项  
                    UserAgent = "Mozilla/5.0 (Windows NT 10.0; Win64; x64; rv:61.0) Gecko/20100101 Firefox/61.0",//用户的浏览器类型，版本，操作系统     可选项有默认值  
                    Accept = "*/*",//    可选项 默认  
                    ContentType = "application/x-www-form-urlencoded",//返回类型    可选项有默认值  
                    Referer = "",//来源URL     可选项  
                    Allowautoredirect = false,//是否根据３０１跳转     可选项  
                    Postdata = "luci_username=admin&luci_password=admin",//Post数据     可选项GET时不需要写  
                    ResultType = ResultType.String,//返回数据类型，是Byte还是String  
                };

                //避免出现SSL/TLS安全通道错误
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);

                //第一次请求  获取token，cookie
                try
                {
                    HttpResult result = http.GetHtml(item);
                    string html = result.Html;
                    //获取cookie
                    item.Cookie = result.Cookie;



                    //判断是否获取成功
                    if (html != "")
                    {

                        re = new Regex("name=\"token\" value=\"(.+)\" />");
                        mc = re.Match(html);
                        token = mc.Groups[1].Value;
                    }

                    item.Method = "Post";






                    // The token read at login is reused for all three posts, so they have to share
                    // this item and its cookie.
                    item.Postdata = "token=" + token + "&cbi.submit=1&tab.network.lan=general&cbid.network.lan.proto=dhcp&cbid.network.lan._switch=Switchprotocol";
                    item.URL = "https://" + currIp + "/cgi-bin/luci/admin/network/network/lan";

                    http.GetHtml(item);

                    item.Postdata = "token=" + token + "&cbi.submit=1&tab.network.lan=general&cbi.cbe.network.lan.ifname_single=1&cbid.network.lan.ifname_single=eth0&cbid.network.lan.proto=dhcp&cbid.network.lan.hostname=&cbi.cbe.network.lan.auto=1&cbid.network.lan.auto=1&cbi.cbe.network.lan.delegate=1&cbid.network.lan.delegate=1&cbi.cbe.network.lan.broadcast=1&cbi.cbe.network.lan.defaultroute=1&cbid.network.lan.defaultroute=1&cbi.cbe.network.lan.peerdns=1&cbid.network.lan.peerdns=1&cbid.network.lan.metric=&cbid.network.lan.clientid=&cbid.network.lan.vendorid=&cbid.network.lan.macaddr=&cbid.network.lan.mtu= &cbi.apply=Save";
                    item.URL = "https://" + currIp + "/cgi-bin/luci/admin/network/network/lan";

                    http.GetHtml(item);

                    item.Postdata = "token=" + token + "&cbi.submit=1&tab.network.lan=general&cbi.cbe.network.lan.ifname_single=1&cbid.network.lan.ifname_single=eth0&cbid.network.lan.proto=dhcp&cbid.network.lan.hostname=&cbi.cbe.network.lan.auto=1&cbid.network.lan.auto=1&cbi.cbe.network.lan.delegate=1&cbid.network.lan.delegate=1&cbi.cbe.network.lan.broadcast=1&cbi.cbe.network.lan.defaultroute=1&cbid.network.lan.defaultroute=1&cbi.cbe.network.lan.peerdns=1&cbid.network.lan.peerdns=1&cbid.network.lan.metric=&cbid.network.lan.clientid=&cbid.network.lan.vendorid=&cbid.network.lan.macaddr=&cbid.network.lan.mtu= &cbi.apply=Apply";
                    item.URL = "https://" + currIp + "/cgi-bin/luci/admin/network/network/lan";

                    http.GetHtml(item);

                    // After the restart the device may take an address from DHCP, so currIp may no
                    // longer reach it.
                    SetIP(currIp, "", "", "", "", "dchp");
                }
                catch (Exception)
                {


                }

            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Writes the three pool URL, user and password sets from pool to the miner's cgminer page,
        /// then restarts the pools service and reboots. Errors are swallowed, and Restart runs even
        /// when the form post failed.
        /// </summary>
        public void SetPool(CommunicateInfo pool)
        {
            string ip = pool.ip;
            string token = "";
            //获取token的控件
            Regex re;
            Match mc;

            //获取随机数
            Random ran = new Random();
            // Nine digits, the same as in Restart. They end the multipart boundary and the "_"
            // parameters below.
            String randomNumber = ran.Next(100000000, 999999999).ToString();

            HttpHelper http = new HttpHelper();

            HttpItem item = new HttpItem()
            {
                URL = "https://" + ip + "/cgi-bin/luci/", //URL  必需项  
                Method = "POST", //URL     可选项 默认为Get  
                Timeout = 5000, //连接超时时间     可选项默认为100000  
                ReadWriteTimeout = 30000,//写入Post数据超时时间     可选项默认为30000  
                IsToLower = false,//得到的HTML代码是否转成小写     可选项默认转小写  
                Cookie = "",//字符串Cookie     可选项  
                UserAgent = "Mozilla/5.0 (Windows NT 10.0; Win64; x64; rv:61.0) Gecko/20100101 Firefox/61.0",//用户的浏览器类型，版本，操作系统     可选项有默认值  
                Accept = "*/*",//    可选项 默认  
                ContentType = "application/x-www-form-urlencoded",//返回类型    可选项有默认值  
                Referer = "",//来源URL     可选项  
                Allowautoredirect = false,//是否根据３０１跳转     可选项  
                Postdata = "luci_username=admin&luci_password=admin",//Post数据     可选项GET时不需要写  
                ResultType = ResultType.String,//返回数据类型，是Byte还是String  
            };

            //避免出现SSL/TLS安全通道错误
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);

            //第一次请求  获取token，cookie
            try
            {
                HttpResult result = http.GetHtml(item);
                string html = result.Html;
                //获取cookie
                item.Cookie = result.Cookie;



                //判断是否获取成功
                if (html != "")
                {

                    re = new Regex("name=\"token\" value=\"(.+)\" />");
                    mc = re.Match(html);
                    token = mc.Groups[1].Value;
                }

                item.URL = "https://" + ip + "/cgi-bin/luci/admin/network/cgminer";
                item.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                item.Method = "POST";
                // Each key becomes one form part. The field names must match the miner's form
                // exactly, or the value is not saved.
                Dictionary<String, String> postDataDictionary = new Dictionary<String, String>();
                //添加要传输的数据
                postDataDictionary.Add("token", token);
                postDataDictionary.Add("cbi.submit", "1");
                postDataDictionary.Add("cbid.pools.default.ntp_enable", "global");
                postDataDictionary.Add("cbid.pools.default.ntp_pools", "-p 0.pool.ntp.org -p 0.asia.pool.ntp.org -p 0.openwrt.pool.ntp.org -p 0.cn.pool.ntp.org");
                postDataDictionary.Add("cbid.pools.default.pool1url", pool.pool1);
                postDataDictionary.Add("cbid.pools.default.pool1user", pool.worker1);
                postDataDictionary.Add("cbid.pools.default.pool1pw", pool.password1);
                postDataDictionary.Add("cbid.pools.default.pool2url", pool.pool2);
                postDataDictionary.Add("cbid.pools.default.pool2user", pool.worker2);
                postDataDictionary.Add("cbid.pools.default.pool2pw", pool.password2);
                postDataDictionary.Add("cbid.pools.default.pool3url", pool.pool3);
                postDataDictionary.Add("cbid.pools.default.pool3user", pool.worker3);
                postDataDictionary.Add("cbid.pools.default.pool3pw", pool.password3);
                // This label contains '&', which would split a urlencoded body. Inside a multipart
                // part it is sent as it stands.
                postDataDictionary.Add("cbi.apply", "保存&应用");

                Console.WriteLine("pool3" + pool.pool3);
                Console.WriteLine("worker3" + pool.worker3);

                //这次分界符重新定义
                string boundary = "---------------" + randomNumber;
                byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("--" + boundary + "\r\n");
                byte[] endbytes = System.Text.Encoding.ASCII.GetBytes("--" + boundary + "--\r\n");

                //1.2组合Post请求正文




                byte[] paramByte;
                using (MemoryStream stream = new MemoryStream())
                {
                    //这次是数据都添加到一个MemoryStream中
                    string kvfile = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}\r\n";
                    foreach (KeyValuePair<string, string> kv in postDataDictionary)
                    {
                        //写入分界符  
                        stream.Write(boundarybytes, 0, boundarybytes.Length);
                        //写入key-value的描述信息  
                        byte[] bytes;
                        // Values are encoded as UTF-8 so non-ASCII text such as the apply label
                        // arrives intact. The boundary lines are plain ASCII.
                        bytes = System.Text.Encoding.UTF8.GetBytes(string.Format(kvfile, kv.Key, kv.Value));
                        //写入key-value  
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    //写入最后的结尾分界符  
                    stream.Write(endbytes, 0, endbytes.Length);
                    paramByte = stream.ToArray();
                    // 组织好正文，现在开始设置请求头

                }


                // The boundary in this header must be the same string written into the body, or
                // the parts cannot be split.
                item.ContentType = "multipart/form-data; boundary=" + boundary; //这个不同，自己拼一个这样的东西


                item.PostDataType = PostDataType.Byte;
                item.PostEncoding = System.Text.Encoding.UTF8;
                item.PostdataByte = paramByte;//参数Body

                //发送请求
                result = http.GetHtml(item);


                // Settings go back to urlencoded form for the follow-up calls, after the multipart
                // post.
                item.Accept = "*/*";
                item.UserAgent = "Mozilla/5.0 (Windows NT 10.0; Win64; x64; rv:62.0) Gecko/20100101 Firefox/62.0";
                item.ContentType = "application/x-www-form-urlencoded";
                item.Postdata = "token=" + token + "&_=0.0" + boundary;
                item.URL = "https://" + ip + "/cgi-bin/luci/servicectl/restart/pools";


                result = http.GetHtml(item);

                // A status GET after the pools restart. Its result is not read.
                item.Method = "GET";
                item.URL = "https://" + ip + "/cgi-bin/luci/servicectl/status?_=0." + boundary;

                result = http.GetHtml(item);
            }
            catch (Exception)
            {


            }

            // Leaves two seconds between the pools service restart and the reboot.
            Thread.Sleep(2000);

            // Restart logs in again with a new session and token, because it builds its own
            // HttpItem.
            Restart(ip);  // 修改矿机矿池后自动重启矿机

        }
    }
}
