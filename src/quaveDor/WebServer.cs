using System;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace quaveDor
{
    /// <summary>
    /// Serves one page on port 8080: the grid's column headers and its current rows.
    /// </summary>
    public class WebServer
    {
        public const int Port = 8080;
        private readonly Form1 form;
        private HttpListener listener;

        public WebServer(Form1 form)
        {
            this.form = form;
        }

        public void Start()
        {
            try
            {
                listener = new HttpListener();
                listener.Prefixes.Add("http://+:" + Port + "/");
                listener.Start();
                Thread thread = new Thread(Listen);
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine("网页服务器启动失败: " + ex.Message);
            }
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch
                {
                    return;
                }
                try
                {
                    // The grid belongs to the window's thread, so the page is made there.
                    string page = (string)form.Invoke(new Func<string>(Page));
                    byte[] bytes = Encoding.UTF8.GetBytes(page);
                    context.Response.ContentType = "text/html; charset=utf-8";
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private string Page()
        {
            DataGridView grid = form.dataGridView1;
            StringBuilder html = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>矿机列表</title></head><body><table border=\"1\"><tr>");
            foreach (DataGridViewColumn column in grid.Columns)
            {
                html.Append("<th>").Append(HttpUtility.HtmlEncode(column.HeaderText)).Append("</th>");
            }
            html.Append("</tr>");
            foreach (DataGridViewRow row in grid.Rows)
            {
                html.Append("<tr>");
                foreach (DataGridViewCell cell in row.Cells)
                {
                    html.Append("<td>").Append(HttpUtility.HtmlEncode(Convert.ToString(cell.Value))).Append("</td>");
                }
                html.Append("</tr>");
            }
            return html.Append("</table></body></html>").ToString();
        }

        /// <summary>
        /// Opens the page in the default browser.
        /// </summary>
        public void gotoWeb()
        {
            try
            {
                Process.Start("http://localhost:" + Port + "/");
            }
            catch (Exception ex)
            {
                // As for a miner's page: no browser to hand it to is only logged.
                Console.WriteLine(ex.Message);
            }
        }

        public void Stop()
        {
            if (listener != null && listener.IsListening)
            {
                listener.Stop();
                listener.Close();
            }
        }
    }
}
