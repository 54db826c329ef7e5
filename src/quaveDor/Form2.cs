using autoRouteLogin;
using quaveDor.Communicator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace quaveDor
{
    /// <summary>
    /// Sets the network of the miners in the selected rows: one new address a line in
    /// textBox_From2Ip, for the selected rows in grid order.
    /// </summary>
    public partial class Form2 : Form
    {
        public static Form2 form2;

        public Form2()
        {
            // ReadTheConfigForm2 is given no reference to this form, so form2 is set first and the
            // controls are built before it runs.
            form2 = this;
            InitializeComponent();
            new SettingsClass().ReadTheConfigForm2();
        }

        private void button_setIp_Click(object sender, EventArgs e)
        {
            DataGridView grid = Form1.form1.dataGridView1;
            // Rows are distinct and sorted ascending, so the n-th line of textBox_From2Ip goes to
            // the n-th selected row from the top, whatever order the cells were picked in.
            List<int> rows = grid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Distinct().OrderBy(r => r).ToList();
            // Values are read here, on the UI thread, so the worker receives plain lists. A null
            // cell in column 0 throws here.
            List<string> currIps = rows.Select(r => grid.Rows[r].Cells[0].Value.ToString()).ToList();
            // Splitting on '\n' leaves a trailing '\r' from Windows line breaks; SetIp trims each
            // entry to remove it.
            string[] newIps = textBox_From2Ip.Text.Trim().Split('\n');
            string ipMode = radioButton_DHCP.Checked ? "DHCP" : "static";
            string netmask = textBox_netmask.Text.Trim();
            string gateway = textBox_gateway.Text.Trim();
            string dns = textBox_dns.Text.Trim();
            // As a background thread it does not keep the process alive after the forms close.
            Thread thread = new Thread(() => SetIp(rows, currIps, newIps, netmask, gateway, dns, ipMode));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Each miner gets the AntMiner call and the WhatMiner one, as minerRestart does, so the
        /// kind need not be known.
        /// </summary>
        public void SetIp(List<int> rows, List<string> currIps, string[] newIps, string netmask, string gateway, string dns, string ipMode)
        {
            for (int i = 0; i < currIps.Count; i++)
            {
                // If there are fewer lines than rows, the remaining rows get an empty address,
                // e.g. 3 rows and 2 lines give "" for the third.
                string newIp = i < newIps.Length ? newIps[i].Trim() : "";
                try
                {
                    new Ant_S9().SetIP(currIps[i], newIp, netmask, gateway, dns, ipMode);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                if (ipMode == "DHCP")
                {
                    new shenma().ChangeIPDHCP(currIps[i], newIp, netmask, gateway, dns, ipMode);
                }
                else
                {
                    new shenma().SetIP(currIps[i], newIp, netmask, gateway, dns, ipMode);
                }
                // The row is marked after both calls, whatever they did.
                Form1.form1.SetdataGridViewRow(rows[i], 1, "已配置ip");
            }
        }

        private void Form2_FormClosed(object sender, FormClosedEventArgs e)
        {
            new SettingsClass().saveTheConfigForm2();
            Form1.form1.form2 = null;
        }
    }
}
