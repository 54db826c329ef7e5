using quaveDor.Properties;
using System;
using System.Collections;
using System.Windows.Forms;
using static System.Net.Mime.MediaTypeNames;

namespace quaveDor
{
    /// <summary>
    /// Copies control values between Form1/Form2 and Settings.Default in both directions. The
    /// property names and encodings in the save and read methods must match one another.
    /// </summary>
    class SettingsClass
    {
        /// <summary>
        /// 获取checkedListBox1数据
        /// </summary>
        public ArrayList GetCheckedListBoxData()
        {
            string entry;
            ArrayList lstValues = new ArrayList();
            try
            {
                int iCount = 0;
                // Items are cast to string. A non-string item throws, and the catch returns only
                // the entries collected before it.
                foreach (string item in Form1.form1.checkedListBox1.Items)
                {
                    string itemText = "";
                    // Item text is split on '\n' only. The TrimEnd below removes the '\r' left by
                    // "\r\n" line ends. For example, "A：x\r\n\r\ny" becomes "A：x;;y".
                    string[] temp = item.Split('\n');
                    foreach (string line in temp)
                    {
                        if (line != "")
                        {
                            if (itemText == "")
                            {
                              itemText +=  line.TrimEnd('\r');
                            }
                            else
                            {
                                itemText += ";" + line.TrimEnd('\r');
                            }
                        }
                       
                    }

                    // iCount must advance in step with the foreach so that GetItemChecked reads
                    // the check state of the same item whose text is being built.
                    if (Form1.form1.checkedListBox1.GetItemChecked(iCount))
                    {
                        // The state word must stay "Checked" or "unChecked" and the separator must
                        // stay ','. ReadTheConfig parses exactly this format, for example
                        // "0,Checked,A：x;y".
                        entry = iCount.ToString() + "," + "Checked" + "," + itemText;
                    }
                    else
                    {
                        entry = iCount.ToString() + ",unChecked," + itemText;
                    }
                    lstValues.Add(entry);
                    iCount++;
                }
            }
            catch
            {
            }
            return lstValues;
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        public void saveTheConfig()
        {
            try
            {
                // Returns an empty list, not null, when the list box has no items. A saved empty
                // list then clears the list box on read, just as a null one does.
                ArrayList lstValues = GetCheckedListBoxData();
                Settings.Default.CheckListBox1List = lstValues;
                Settings.Default.textBox1 = Form1.form1.textBox1.Text.Trim();
                Settings.Default.textBox_pool1 = Form1.form1.textBox_pool1.Text.Trim();
                Settings.Default.textBox_pool2 = Form1.form1.textBox_pool2.Text.Trim();
                Settings.Default.textBox_pool3 = Form1.form1.textBox_pool3.Text.Trim();
                Settings.Default.textBox_worker1 = Form1.form1.textBox_worker1.Text.Trim();
                Settings.Default.textBox_worker2 = Form1.form1.textBox_worker2.Text.Trim();
                Settings.Default.textBox_worker3 = Form1.form1.textBox_worker3.Text.Trim();
                Settings.Default.textBox_password1 = Form1.form1.textBox_password1.Text.Trim();
                Settings.Default.textBox_password2 = Form1.form1.textBox_password2.Text.Trim();
                Settings.Default.textBox_password3 = Form1.form1.textBox_password3.Text.Trim();
                Settings.Default.textBox_kuaisupipei1 = Form1.form1.textBox_kuaisupipei1.Text.Trim();
                Settings.Default.textBox_kuaisupipei2 = Form1.form1.textBox_kuaisupipei2.Text.Trim();
                Settings.Default.textBox_kuaisupipei4 = Form1.form1.textBox_kuaisupipei4.Text.Trim();
                Settings.Default.textBox_gujianPath = Form1.form1.textBox_gujianPath.Text.Trim();
                Settings.Default.textBox_Update = Form1.form1.textBox_Update.Text.Trim();

                Settings.Default.checkBox1 = Form1.form1.checkBox1.Checked;
                Settings.Default.checkBox_textbox1 = Form1.form1.checkBox_textbox1.Checked;
                Settings.Default.checkBox_OnlySuccess = Form1.form1.checkBox_OnlySuccess.Checked;
                Settings.Default.checkBox_pool1 = Form1.form1.checkBox_pool1.Checked;
                Settings.Default.checkBox_pool2 = Form1.form1.checkBox_pool2.Checked;
                Settings.Default.checkBox_pool3 = Form1.form1.checkBox_pool3.Checked;
                Settings.Default.checkBox_Model = Form1.form1.checkBox_Model.Checked;
                Settings.Default.checkBox_baoliupeizhi = Form1.form1.checkBox_baoliupeizhi.Checked;
                Settings.Default.radioButton_ip1 = Form1.form1.radioButton_ip1.Checked;
                Settings.Default.radioButton_ip2 = Form1.form1.radioButton_ip2.Checked;
                Settings.Default.radioButton_ip3 = Form1.form1.radioButton_ip3.Checked;
                Settings.Default.radioButton_nochange1 = Form1.form1.radioButton_nochange1.Checked;
                Settings.Default.radioButton_nochange2 = Form1.form1.radioButton_nochange2.Checked;
                Settings.Default.radioButton_nochange3 = Form1.form1.radioButton_nochange3.Checked;
                Settings.Default.radioButton_clear1 = Form1.form1.radioButton_clear1.Checked;
                Settings.Default.radioButton_clear2 = Form1.form1.radioButton_clear2.Checked;
                Settings.Default.radioButton_clear3 = Form1.form1.radioButton_clear3.Checked;
                Settings.Default.radioButton_normal = Form1.form1.radioButton_normal.Checked;
                Settings.Default.radioButton_sleep = Form1.form1.radioButton_sleep.Checked;
                Settings.Default.radioButton_digonghao = Form1.form1.radioButton_digonghao.Checked;




                // Nothing set above is persisted until this call. An exception in any earlier line
                // skips it, and none of the values are written.
                Settings.Default.Save();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 读取配置
        /// </summary>
        public void ReadTheConfig()
        {

            try
            {
                ArrayList lstValues = Settings.Default.CheckListBox1List;
                if (lstValues != null)
                {
                    // Cleared before refilling, so reading the settings twice does not duplicate
                    // items.
                    Form1.form1.checkedListBox1.Items.Clear();
                    for (int i = 0; i < lstValues.Count; i++)
                    {
                        // Saved entries have the form "index,state,text". Only temp[1] and temp[2]
                        // are read, and temp[2] is the whole text, commas included. The leading
                        // index is ignored; list order alone decides each item's position.
                        string[] temp = lstValues[i].ToString().Split(new[] { ',' }, 3);

                        // The text before the first full-width colon '：' is the entry's name; a
                        // text without one is all address lines.
                        string[] txtL1 = temp[2].Split(new[] { '：' }, 2);
                        // Reverses the ';' joining done in GetCheckedListBoxData, rebuilding one
                        // line per segment with "\r\n". For example, "A：x;y" becomes "A：x\r\ny".
                        string[] txtL2 = txtL1[txtL1.Length - 1].Split(';');
                        string itemText = "";
                        foreach (string line in txtL2)
                        {
                            if (itemText == "")
                            {
                                itemText += line;
                            }
                            else
                            {
                                itemText += "\r\n" + line;
                            }
                        }
                        if (txtL1.Length == 2)
                        {
                            itemText = txtL1[0] + "：" + itemText;
                        }
                            // Any state other than the exact string "unChecked" restores the item
                            // as checked.
                            if (temp[1] == "unChecked")
                            {
                                Form1.form1.checkedListBox1.Items.Add(itemText, false);
                            }
                            else
                            {
                                Form1.form1.checkedListBox1.Items.Add(itemText, true);
                            }
                    }
                }
                else
                {
                    Form1.form1.checkedListBox1.Items.Clear();
                }

                // Trim throws if a stored string is null. The catch then ends the restore at that
                // line, and the fields after it keep their current values.
                Form1.form1.textBox1.Text = Settings.Default.textBox1.Trim();
                Form1.form1.textBox_pool1.Text = Settings.Default.textBox_pool1.Trim();
                Form1.form1.textBox_pool2.Text = Settings.Default.textBox_pool2.Trim();
                Form1.form1.textBox_pool3.Text = Settings.Default.textBox_pool3.Trim();
                Form1.form1.textBox_worker1.Text = Settings.Default.textBox_worker1.Trim();
                Form1.form1.textBox_worker2.Text = Settings.Default.textBox_worker2.Trim();
                Form1.form1.textBox_worker3.Text = Settings.Default.textBox_worker3.Trim();
                Form1.form1.textBox_password1.Text = Settings.Default.textBox_password1.Trim();
                Form1.form1.textBox_password2.Text = Settings.Default.textBox_password2.Trim();
                Form1.form1.textBox_password3.Text = Settings.Default.textBox_password3.Trim();
                Form1.form1.textBox_kuaisupipei1.Text = Settings.Default.textBox_kuaisupipei1.Trim();
                Form1.form1.textBox_kuaisupipei2.Text = Settings.Default.textBox_kuaisupipei2.Trim();
                Form1.form1.textBox_kuaisupipei4.Text = Settings.Default.textBox_kuaisupipei4.Trim();
                Form1.form1.textBox_gujianPath.Text = Settings.Default.textBox_gujianPath.Trim();
                Form1.form1.textBox_Update.Text = Settings.Default.textBox_Update.Trim();

                if (Settings.Default.checkBox1)
                {
                    Form1.form1.checkBox1.Checked = true;
                    // For a two-state check box, CheckState and Checked always agree. Setting both
                    // leaves the same final state.
                    Form1.form1.checkBox1.CheckState = CheckState.Checked;
                }
                else
                {
                    Form1.form1.checkBox1.Checked = false;
                    Form1.form1.checkBox1.CheckState = CheckState.Unchecked;
                }

                if (Settings.Default.checkBox_textbox1)
                {
                    Form1.form1.checkBox_textbox1.Checked = true;
                    Form1.form1.checkBox_textbox1.CheckState = CheckState.Checked;
                }
                else
                {
                    Form1.form1.checkBox_textbox1.Checked = false;
                    Form1.form1.checkBox_textbox1.CheckState = CheckState.Unchecked;
                }

                if (Settings.Default.checkBox_OnlySuccess)
                {
                    Form1.form1.checkBox_OnlySuccess.Checked = true;
                    Form1.form1.checkBox_OnlySuccess.CheckState = CheckState.Checked;
                }
                else
                {
                    Form1.form1.checkBox_OnlySuccess.Checked = false;
                    Form1.form1.checkBox_OnlySuccess.CheckState = CheckState.Unchecked;
                }

                if (Settings.Default.checkBox_pool1)
                {
                    Form1.form1.checkBox_pool1.Checked = true;
                    Form1.form1.checkBox_pool1.CheckState = CheckState.Checked;
                }
                else
                {
                    Form1.form1.checkBox_pool1.Checked = false;
                    Form1.form1.checkBox_pool1.CheckState = CheckState.Unchecked;
                }

                if (Settings.Default.checkBox_pool2)
                {
                    Form1.form1.checkBox_pool2.Checked = true;
                    Form1.form1.checkBox_pool2.CheckState = CheckState.Checked;
                }
                else
                {
                    Form1.form1.checkBox_pool2.Checked = false;
                    Form1.form1.checkBox_pool2.CheckState = CheckState.Unchecked;
                }

                if (Settings.Default.checkBox_pool3)
                {
                    Form1.form1.checkBox_pool3.Checked = true;
                    Form1.form1.checkBox_pool3.CheckState = CheckState.Checked;
                }
                else
                {
                    Form1.form1.checkBox_pool3.Checked = false;
                    Form1.form1.checkBox_pool3.CheckState = CheckState.Unchecked;
                }

                if (Settings.Default.checkBox_Model)
                {
                    Form1.form1.checkBox_Model.Checked = true;
                    Form1.form1.checkBox_Model.CheckState = CheckState.Checked;
                }
                else
                {
                    Form1.form1.checkBox_Model.Checked = false;
                    Form1.form1.checkBox_Model.CheckState = CheckState.Unchecked;
                }

                if (Settings.Default.checkBox_baoliupeizhi)
                {
                    Form1.form1.checkBox_baoliupeizhi.Checked = true;
                    Form1.form1.checkBox_baoliupeizhi.CheckState = CheckState.Checked;
                }
                else
                {
                    Form1.form1.checkBox_baoliupeizhi.Checked = false;
                    Form1.form1.checkBox_baoliupeizhi.CheckState = CheckState.Unchecked;
                }
               // Setting a radio button's Checked to true clears its siblings in the same
               // container. If several saved flags in one group are true, the last one assigned
               // here is the one left checked.
               Form1.form1.radioButton_ip1.Checked = Settings.Default.radioButton_ip1;
                Form1.form1.radioButton_ip2.Checked = Settings.Default.radioButton_ip2;
                Form1.form1.radioButton_ip3.Checked = Settings.Default.radioButton_ip3;
                Form1.form1.radioButton_nochange1.Checked = Settings.Default.radioButton_nochange1;
                Form1.form1.radioButton_nochange2.Checked = Settings.Default.radioButton_nochange2;
                Form1.form1.radioButton_nochange3.Checked = Settings.Default.radioButton_nochange3;
                Form1.form1.radioButton_clear1.Checked = Settings.Default.radioButton_clear1;
                Form1.form1.radioButton_clear2.Checked = Settings.Default.radioButton_clear2;
                Form1.form1.radioButton_clear3.Checked = Settings.Default.radioButton_clear3;
                Form1.form1.radioButton_normal.Checked = Settings.Default.radioButton_normal;
                Form1.form1.radioButton_sleep.Checked = Settings.Default.radioButton_sleep;
                Form1.form1.radioButton_digonghao.Checked = Settings.Default.radioButton_digonghao;
            }
            catch
            {

            }

        }

     /// <summary>
     /// 保存配置 form2
     /// </summary>
        public void saveTheConfigForm2()
        {
            try
            {
               // This only sets the value in memory. It is written to disk when
               // Settings.Default.Save() runs, for example in saveTheConfig.
               Settings.Default.textBox_From2Ip = Form2.form2.textBox_From2Ip.Text.Trim();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 读取配置
        /// </summary>
        public void ReadTheConfigForm2()
        {

            try
            {
                 // The same null rule applies here: a null stored value throws, and the text box
                 // keeps its current text.
                 Form2.form2.textBox_From2Ip.Text = Settings.Default.textBox_From2Ip.Trim();
               
            }
            catch (Exception ex)
            {

            }

        }
    }
}
