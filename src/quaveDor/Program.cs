/*
 * Starts the application: sets network defaults for the whole process, then runs Form1 until it
 * closes.
 */
using System;
using System.Windows.Forms;
using System.Net;


namespace quaveDor
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The flags are ORed together, so later connections may negotiate any of the four
            // protocols.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // POST bodies are sent without waiting for a 100-Continue reply.
            ServicePointManager.Expect100Continue = false;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
