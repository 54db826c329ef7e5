// Stand-in for WebClientEx of the BrareMex.Mine.Kernel library, which no package registry serves.
// Only what Ant_S9 and Form1 call: a WebClient whose Timeout (milliseconds) applies to each request.
using System;
using System.Net;

namespace BrareMex.Mine.Kernel.Communicator
{
    public class WebClientEx : WebClient
    {
        public int Timeout { get; set; } = 100000;

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            request.Timeout = Timeout;
            HttpWebRequest httpRequest = request as HttpWebRequest;
            if (httpRequest != null)
            {
                httpRequest.ReadWriteTimeout = Timeout;
            }
            return request;
        }
    }
}
