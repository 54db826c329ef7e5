using System;
using System.IO;
using System.Net;
using System.Text;

namespace autoRouteLogin
{
    /// <summary>
    /// One HTTP request as GoldShell and shenma describe it.
    /// </summary>
    public class HttpItem
    {
        public string URL { get; set; }
        // GET, POST, PUT ...; the case is not significant.
        public string Method { get; set; } = "GET";
        // Milliseconds.
        public int Timeout { get; set; } = 100000;
        public int ReadWriteTimeout { get; set; } = 30000;
        // Whether the returned HTML is turned to lower case.
        public bool IsToLower { get; set; }
        // Sent as the Cookie header, for example "sysauth=abc".
        public string Cookie { get; set; }
        public string UserAgent { get; set; }
        public string Accept { get; set; } = "*/*";
        public string ContentType { get; set; } = "application/x-www-form-urlencoded";
        public string Referer { get; set; }
        // Sent as the Authorization header when set.
        public string Authorization { get; set; }
        public bool Allowautoredirect { get; set; }
        public string Postdata { get; set; }
        public byte[] PostdataByte { get; set; }
        public PostDataType PostDataType { get; set; } = PostDataType.String;
        public Encoding PostEncoding { get; set; } = Encoding.UTF8;
        public ResultType ResultType { get; set; } = ResultType.String;
    }

    /// <summary>
    /// What came back: the body, error bodies included, or the exception's message when there was
    /// no answer; and the cookies that the answer set.
    /// </summary>
    public class HttpResult
    {
        public string Html { get; set; } = "";
        public string Cookie { get; set; } = "";
    }

    public class HttpHelper
    {
        /// <summary>
        /// Makes the request that item describes. It does not throw: a failure is given back in Html.
        /// </summary>
        public HttpResult GetHtml(HttpItem item)
        {
            HttpResult result = new HttpResult();
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(item.URL);
                request.Method = (item.Method ?? "GET").ToUpperInvariant();
                request.Timeout = item.Timeout;
                request.ReadWriteTimeout = item.ReadWriteTimeout;
                request.UserAgent = item.UserAgent;
                request.Accept = item.Accept;
                request.ContentType = item.ContentType;
                request.Referer = item.Referer;
                request.AllowAutoRedirect = item.Allowautoredirect;
                if (!string.IsNullOrEmpty(item.Cookie))
                {
                    request.Headers[HttpRequestHeader.Cookie] = item.Cookie;
                }
                if (!string.IsNullOrEmpty(item.Authorization))
                {
                    request.Headers[HttpRequestHeader.Authorization] = item.Authorization;
                }
                // A body goes with every method but GET, from the text or from the bytes as
                // PostDataType says.
                if (request.Method != "GET")
                {
                    byte[] body = item.PostDataType == PostDataType.String ? item.PostEncoding.GetBytes(item.Postdata ?? "") : item.PostdataByte ?? new byte[0];
                    request.ContentLength = body.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    Read(response, item, result);
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                using (HttpWebResponse response = (HttpWebResponse)ex.Response)
                {
                    Read(response, item, result);
                }
            }
            catch (Exception ex)
            {
                result.Html = ex.Message;
            }
            return result;
        }

        private static void Read(HttpWebResponse response, HttpItem item, HttpResult result)
        {
            // Set-Cookie may come more than once; each cookie's name=value is kept.
            string[] setCookies = response.Headers.GetValues("Set-Cookie") ?? new string[0];
            foreach (string setCookie in setCookies)
            {
                string pair = setCookie.Split(';')[0].Trim();
                result.Cookie = result.Cookie == "" ? pair : result.Cookie + "; " + pair;
            }
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                result.Html = reader.ReadToEnd();
            }
            if (item.IsToLower)
            {
                result.Html = result.Html.ToLower();
            }
        }
    }
}
