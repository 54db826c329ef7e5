/*
 * Drives a device's HTTP CGI interface with basic credentials: it reboots the device, changes its
 * network settings, reads and writes its pool configuration, and switches its locate blink on or
 * off. Each write builds JSON text from a template by replacing placeholder words with the
 * caller's values, then posts it with an asynchronous WebClient call and returns. GetPool returns
 * a MinePool whose marker field and work mode are the inputs SetPool uses to pick its template and
 * frequency level. A MinePool read by GetPool can therefore be edited and passed back. The nested
 * HttpRequestClient assembles a multipart/form-data body from field and file parts in call order,
 * then sends it in Upload.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrareMex.Mine.Kernel.Communicator;

namespace quaveDor.Communicator
{
    public class Ant_S9 : CommunicatorBase
    {
        /// <summary>
        /// Starts a GET to reboot.cgi and returns at once. Only errors raised while starting the
        /// request, such as a malformed Uri, reach the catch; results of the request itself go to
        /// WebClient's completion events, which nothing here handles.
        /// </summary>
        public override void Restart(string ip)
        {
            try
            {
                // Makes requests send their body without waiting for a 100-Continue reply.
                // ServicePointManager is process-wide, so this also affects every other request in
                // the process.
                ServicePointManager.Expect100Continue = false;
                WebClient webClient = new WebClient();
                webClient.Credentials = new NetworkCredential("root", "root");
                // The ip text is joined into the URL unchanged, so a "host:port" value also works.
                Uri uri = new Uri("http://" + ip + "/cgi-bin/reboot.cgi");
                webClient.DownloadDataAsync(uri);
                webClient.Dispose();
            }
            catch (Exception ex)
            {
                // Only the message is carried over, so callers always receive a plain Exception
                // and never the original exception type.
                throw new Exception(ex.Message);
            }

        }


        /// <summary>
        /// 设置IP
        /// </summary>
        /// <param name="currIp"></param>
        /// <param name="newIp"></param>
        /// <param name="netmask"></param>
        /// <param name="gateway"></param>
        /// <param name="dnsServers"></param>
        /// <param name="ipMode"></param>
        public void SetIP(string currIp, string newIp, string netmask, string gateway, string dnsServers, string ipMode)
        {
            try
            {
                ServicePointManager.Expect100Continue = false;
                WebClient webClient = new WebClient();
                webClient.Credentials = new NetworkCredential("root", "root");
                string postString = "";

                // Any mode other than exactly "DHCP" (case-sensitive) sends a static
                // configuration (ipPro 2).
                if (ipMode.Equals("DHCP"))
                {
                    // The DHCP body has no placeholders, so the Replace calls below leave it
                    // unchanged.
                    postString = "{\"ipHost\":\"Antminer\",\"ipPro\":1}";
                }
                else
                {
                    postString = "{\"ipHost\":\"Antminer\",\"ipPro\":2,\"ipAddress\":\"newIp\",\"ipSub\":\"netmask\",\"ipGateway\":\"gateway\",\"ipDns\":\"dnsServers\"}";
                }
                if (!string.IsNullOrEmpty(newIp))
                {
                    postString = postString.Replace("newIp", newIp);
                }
                if (!string.IsNullOrEmpty(netmask))
                {
                    postString = postString.Replace("netmask", netmask);
                }
                if (!string.IsNullOrEmpty(gateway))
                {
                    postString = postString.Replace("gateway", gateway);
                }
                if (!string.IsNullOrEmpty(dnsServers))
                {
                    postString = postString.Replace("dnsServers", dnsServers);
                }
                Console.WriteLine(postString);
                byte[] postData = Encoding.UTF8.GetBytes(postString);
                webClient.Headers.Add("Content-type", "application/x-www-form-urlencoded; charset=UTF-8");
                // This adds a header literally named ContentLength. WebClient sets the standard
                // Content-Length itself from postData.
                webClient.Headers.Add("ContentLength", postData.Length.ToString());
                webClient.Headers.Add("Accept", "application/json, text/javascript, */*; q=0.01");
                webClient.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8,zh-TW;q=0.7,zh-HK;q=0.5,en-US;q=0.3,en;q=0.2");
                Uri uri = new Uri("http://" + currIp + "/cgi-bin/set_network_conf.cgi");
                webClient.UploadDataAsync(uri, "POST", postData);
                webClient.Dispose();
            }
            catch (Exception ex)
            {
                // Both addresses are logged before rethrowing, so the failing device can be
                // identified in the console output.
                Console.WriteLine(currIp + "," + newIp);
                throw new Exception(ex.Message);
            }

        }




        /// <summary>
        /// 获取矿机的矿池
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public MinePool GetPool(string ip)
        {
            // A MinePool is always returned. Any failure is logged and swallowed, so the caller
            // receives the object with none of the fields below assigned.
            MinePool minePool = new MinePool();
            try
            {
                ServicePointManager.Expect100Continue = false;
                WebClientEx webClient = new WebClientEx();
                webClient.Timeout = 2000;
                webClient.Credentials = new NetworkCredential("root", "root");
                byte[] rec = webClient.DownloadData("http://" + ip + "/cgi-bin/get_miner_conf.cgi");
                // The response bytes are decoded with the gb2312 code page, not UTF-8.
                var jsonStr = Encoding.GetEncoding("gb2312").GetString(rec);

                string bitmainHashratePercent = "";
                // Whether the device supports a hashrate-percent setting is found by a plain text
                // search of the raw response. The resulting marker string must match exactly the
                // text that SetPool compares against.
                if (jsonStr.Contains("bitmain-hashrate-percent"))
                {
                    bitmainHashratePercent = "有算力百分比";
                }
                else
                {
                    bitmainHashratePercent = "没有算力百分比";
                }

                webClient.Dispose();
                dynamic obj = JsonConvert.DeserializeObject(jsonStr);
                // If the "pools" key is missing, ToString on the null result throws, and the outer
                // catch returns the unfilled MinePool.
                var pools = JArray.Parse(obj["pools"].ToString());

                var work_mode = "";
                var autoTune = "";
                // Work mode is optional: a missing key makes ToString throw, which is caught here,
                // so work_mode stays "". If the mode is "4" but "bitmain-ex-hashrate" is missing,
                // work_mode keeps its value and autoTune stays "".
                try
                {
                    work_mode = obj["bitmain-work-mode"].ToString();
                    if (work_mode == "4")
                    {
                        autoTune = obj["bitmain-ex-hashrate"].ToString();
                    }
                }
                catch (Exception)
                {

                }


                // Voltage is optional in the same way; when the key is absent it stays "".
                var voltageStr = "";
                try
                {
                    voltageStr = obj["bitmain-voltage"].ToString();
                }
                catch (Exception ex)
                {

                }

                var ex_hashrateStr = "";

                // The key is read again regardless of mode, so in mode "4" autoTune and
                // bitmainExHashrate hold the same text.
                try
                {
                    ex_hashrateStr = obj["bitmain-ex-hashrate"].ToString();
                }
                catch (Exception ex)
                {

                }

                // Exactly three pool entries are read. An array with fewer than three throws an
                // index error here, which leaves the result empty.
                var poolObj1 = JsonConvert.DeserializeObject(pools[0].ToString());
                string pool1 = poolObj1.url.ToString();
                string worker1 = poolObj1.user.ToString();
                string password1 = poolObj1.pass.ToString();
                var poolObj2 = JsonConvert.DeserializeObject(pools[1].ToString());
                string pool2 = poolObj2.url.ToString();
                string worker2 = poolObj2.user.ToString();
                string password2 = poolObj2.pass.ToString();
                var poolObj3 = JsonConvert.DeserializeObject(pools[2].ToString());
                string pool3 = poolObj3.url.ToString();
                string worker3 = poolObj3.user.ToString();
                string password3 = poolObj3.pass.ToString();

                // Every field is assigned only after all reads have succeeded, so the returned
                // object is either fully filled or not filled at all.
                minePool.pool1 = pool1;
                minePool.pool2 = pool2;
                minePool.pool3 = pool3;
                minePool.worker1 = worker1;
                minePool.worker2 = worker2;
                minePool.worker3 = worker3;
                minePool.password1 = password1;
                minePool.password2 = password2;
                minePool.password3 = password3;
                minePool.work_mode = work_mode;
                minePool.autoTune = autoTune;
                minePool.voltage = voltageStr;
                minePool.ip = ip;
                minePool.bitmainHashratePercent = bitmainHashratePercent;
                minePool.bitmainExHashrate = ex_hashrateStr;
            }
            catch (Exception ex)
            {
                Console.WriteLine("扫描矿池错误438:" + ex.ToString());
            }
            return minePool;

        }


        /// <summary>
        /// 设置矿机的矿池
        /// </summary>
        /// <param name="pool"></param>
        public void SetPool(MinePool pool)
        {
            try
            {
                ServicePointManager.Expect100Continue = false;
                WebClient webClient = new WebClient();
                webClient.Credentials = new NetworkCredential("root", "root");
                // The frequency level defaults to "100" and also stays "100" for modes 1 to 3.
                // Only mode "4" takes comboBox_chaoPing; for example, mode "4" with "120" sends
                // "freq-level":"120".
                string chaoPing = "100";
                if (pool.work_mode == "1" || pool.work_mode == "2" || pool.work_mode == "3") { chaoPing = "100"; }

                if (pool.work_mode == "4")
                {
                    chaoPing = pool.comboBox_chaoPing;
                }


                Console.WriteLine(chaoPing);

                // The fan control values are fixed in every request; only the words
                // pool1…password3, work_mode and freq_level are placeholders.
                string postString = "{ \"bitmain-fan-ctrl\":false,\"bitmain-fan-pwm\":\"100\",\"miner-mode\":\"work_mode\",\"freq-level\":\"freq_level\",\"pools\":[{ \"url\":\"pool1\",\"user\":\"worker1\",\"pass\":\"password1\"},{ \"url\":\"pool2\",\"user\":\"worker2\",\"pass\":\"password2\"},{ \"url\":\"pool3\",\"user\":\"worker3\",\"pass\":\"password3\"}]}";


                Console.WriteLine(postString);


                // The template with "bitmain-hashrate-percent" is chosen only when the marker
                // equals the text GetPool sets. If the marker is null, Equals throws, and the
                // exception is rethrown by the catch below.
                if (pool.bitmainHashratePercent.Equals("有算力百分比"))
                {
                    postString = "{ \"bitmain-fan-ctrl\":false,\"bitmain-fan-pwm\":\"100\",\"bitmain-hashrate-percent\":\"100\",\"miner-mode\":\"work_mode\",\"freq-level\":\"freq_level\",\"pools\":[{ \"url\":\"pool1\",\"user\":\"worker1\",\"pass\":\"password1\"},{ \"url\":\"pool2\",\"user\":\"worker2\",\"pass\":\"password2\"},{ \"url\":\"pool3\",\"user\":\"worker3\",\"pass\":\"password3\"}]}";
                }



                // postString is never empty at this point, so all three blocks always run.
                if (!string.IsNullOrEmpty(postString))
                {
                    // A null value removes its placeholder, giving for example "url":"". The later
                    // Replace calls also act on text that earlier values inserted, so a value
                    // containing a later placeholder word is altered too.
                    postString = postString.Replace("pool1", pool.pool1);
                    postString = postString.Replace("worker1", pool.worker1);
                    postString = postString.Replace("password1", pool.password1);
                }
                if (!string.IsNullOrEmpty(postString))
                {
                    postString = postString.Replace("pool2", pool.pool2);
                    postString = postString.Replace("worker2", pool.worker2);
                    postString = postString.Replace("password2", pool.password2);
                }
                if (!string.IsNullOrEmpty(postString))
                {
                    postString = postString.Replace("pool3", pool.pool3);
                    postString = postString.Replace("worker3", pool.worker3);
                    postString = postString.Replace("password3", pool.password3);
                }

                // The raw work_mode string becomes "miner-mode"; a null mode yields "".
                postString = postString.Replace("work_mode", pool.work_mode);

                // When mode "4" has a null comboBox_chaoPing, freq-level is sent as "".
                postString = postString.Replace("freq_level", chaoPing);
                byte[] postBytes = Encoding.UTF8.GetBytes(postString);
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                webClient.Headers.Add("ContentLength", postBytes.Length.ToString());
                // pool.ip must be set, as GetPool does, because it chooses the target device.
                Uri uri = new Uri("http://" + pool.ip + "/cgi-bin/set_miner_conf.cgi");
                webClient.UploadDataAsync(uri, "POST", postBytes);
                webClient.Dispose();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void SetAntBlink(string ip, string Blink)
        {

            try
            {


                WebClientEx webClient = new WebClientEx();
                webClient.Timeout = 2000;
                webClient.Credentials = new NetworkCredential("root", "root");

                // Only the exact string "False" turns blinking off; any other value, including
                // "false" or null, sends blink true.
                if (Blink == "False")
                {
                    try
                    {
                        Uri uri = new Uri("http://" + ip + "/cgi-bin/blink.cgi");
                        string postString = "{\"blink\":false}";
                        byte[] postData = Encoding.UTF8.GetBytes(postString);
                        webClient.Headers.Add("Content-Type", "text/plain;charset=UTF-8");
                        webClient.Headers.Add("ContentLength", postData.Length.ToString());
                        webClient.UploadDataAsync(uri, "POST", postData);
                        webClient.Dispose();


                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }
                else
                {
                    try
                    {
                        Uri uri = new Uri("http://" + ip + "/cgi-bin/blink.cgi");
                        string postString = "{\"blink\":true}";
                        byte[] postData = Encoding.UTF8.GetBytes(postString);
                        webClient.Headers.Add("Content-Type", "text/plain;charset=UTF-8");
                        webClient.Headers.Add("ContentLength", postData.Length.ToString());
                        webClient.UploadDataAsync(uri, "POST", postData);
                        webClient.Dispose();

                    }
                    catch (Exception ex)
                    {
                        // The outer catch below swallows this rethrow and any other exception, so
                        // SetAntBlink never throws to its caller.
                        throw new Exception(ex.Message);
                    }
                }
            }
            catch (Exception)
            {

            }



        }

        #region   上传文件相关代码   
        /// <summary>
        /// Collects multipart/form-data parts as byte arrays in the order they are set, then joins
        /// them after a closing boundary when Upload runs.
        /// </summary>
        public class HttpRequestClient
        {
            // POST Multipart/form-data 格式内容 

            /// <summary> 
            /// 请求数据内容集合. 
            /// </summary> 
            private ArrayList bytesArray;

            /// <summary> 
            /// 统一编码方式. 
            /// </summary> 
            private Encoding encoding = Encoding.UTF8;

            /// <summary> 
            /// 数据边界符. 
            /// </summary> 
            private string boundary = string.Empty;

            ///     <summary> 
            ///    Initializes a new instance of the HttpRequestClient class. 
            ///    </summary> 

            public HttpRequestClient()
            {
                // Each entry is one complete part, so merging is a plain concatenation.
                bytesArray = new ArrayList();

                // create boundary value string 
                string dateString = DateTime.Now.Ticks.ToString("x");
                // The boundary is 27 dashes followed by the current tick count in hex; every part
                // line uses "--" plus this value.
                boundary = "---------------------------" + dateString;
            }

            #region 1 私有属性 

            /// <summary> 
            /// 将BytesArray写入内存流 
            /// </summary> 
            /// <returns></returns> 
            private byte[] MergeContent()
            {
                // Appends the closing boundary to bytesArray itself, so a second call on the same
                // instance adds a second terminator after the first.
                int length = 0;
                int position = 0;

                // write ending 
                string ending = "--" + boundary + "--\r\n";
                byte[] endingData = encoding.GetBytes(ending);
                bytesArray.Add(endingData);

                // Get length 
                foreach (byte[] content in bytesArray)
                {
                    // First pass: sums the part sizes so one buffer of the exact size can be
                    // allocated. For example, parts of 150, 2100 and 34 bytes give a 2284-byte
                    // buffer.
                    length += content.Length;
                }

                // Create request bytes 
                byte[] requestBytes = new byte[length];

                //写入请求字段和文件内容 
                foreach (byte[] content in bytesArray)
                {
                    // Second pass: copies each part at the running offset, keeping call order.
                    content.CopyTo(requestBytes, position);
                    position += content.Length;
                }
                return requestBytes;
            }

            #endregion

            #region 属性设置 

            ///     <summary> 
            ///    设置普通字段的值 
            ///    </summary> 
            ///    <param name="fieldName">Name of the field.</param> 
            ///    <param name="value">The value.</param> 
            public void SetFieldValue(string fieldName, string fieldValue)
            {
                // The value is inserted as is, with no escaping, between the part header and the
                // trailing CRLF.
                string fieldTemplate = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}\r\n";
                string fieldData = string.Format(fieldTemplate, fieldName, fieldValue);
                bytesArray.Add(encoding.GetBytes(fieldData));
            }

            ///     <summary> 
            ///    将文件内容加载到缓冲区. 
            ///    </summary> 
            ///    <param name="fieldName">Name of the field.</param> 
            ///    <param name="filename">The filename.</param> 
            ///    <param name="contentType">Type of the content.</param> 
            ///    <param name="fileBytes">File bytes.</param> 
            public void SetFieldValue(string fieldName, string filename, string contentType, byte[] fileBytes)
            {
                string endString = "\r\n";
                // The part header names the field, the file and its content type. A blank line
                // separates it from the raw file bytes.
                string fileTemplate = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
                string fileData = string.Format(fileTemplate, fieldName, filename, contentType);

                // 文件域的字段描述             
                byte[] fileDataBytes = encoding.GetBytes(fileData);

                //文件域的结束符 
                byte[] endBoundaryBytes = encoding.GetBytes(endString);

                //创建缓冲区. 
                byte[] bufferBytes = new byte[fileDataBytes.Length + fileBytes.Length + endBoundaryBytes.Length];
                // The header, file bytes and CRLF are copied into one array, keeping one
                // bytesArray entry per part. A null fileBytes throws here.
                fileDataBytes.CopyTo(bufferBytes, 0);
                fileBytes.CopyTo(bufferBytes, fileDataBytes.Length);
                endBoundaryBytes.CopyTo(bufferBytes, fileDataBytes.Length + fileBytes.Length);

                bytesArray.Add(bufferBytes);
            }
            #endregion

            /// <summary>
            /// Sends the fields and files set so far to requestUrl as multipart/form-data and
            /// returns the answer's body.
            /// </summary>
            public string Upload(string requestUrl, ICredentials credentials)
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestUrl);
                request.Method = "POST";
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                request.Credentials = credentials;
                // A timeout of 600000 ms, ten minutes, applies to getting the request stream and
                // the response.
                request.Timeout = 600000;
                // MergeContent must run before ContentLength is set, because the length includes
                // the closing boundary it appends.
                byte[] requestBytes = MergeContent();
                request.ContentLength = requestBytes.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(requestBytes, 0, requestBytes.Length);
                }
                // GetResponse throws WebException for error statuses, and that exception
                // propagates to the caller. The body is read with the same UTF-8 encoding used to
                // build the request.
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        #endregion
    }
}
