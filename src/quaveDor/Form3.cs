using System;
using System.Windows.Forms;

namespace quaveDor
{
    /// <summary>
    /// Adds an entry "name：addresses" to Form1's IP list, or changes the entry it was opened on.
    /// </summary>
    public partial class Form3 : Form
    {
        // The entry this window was opened on and its text; -1 when it adds a new one.
        public int index = -1;
        public string str = "";

        public Form3()
        {
            InitializeComponent();
        }

        private void button_save_Click(object sender, EventArgs e)
        {
            string entry = textBox2.Text.Trim() + "：" + textBox1.Text.Trim();
            CheckedListBox list = Form1.form1.checkedListBox1;
            if (index > -1 && index < list.Items.Count && list.Items[index].ToString() == str)
            {
                bool isChecked = list.GetItemChecked(index);
                list.Items[index] = entry;
                list.SetItemChecked(index, isChecked);
            }
            else
            {
                list.Items.Add(entry, true);
            }
            Close();
        }

        private void Form3_FormClosed(object sender, FormClosedEventArgs e)
        {
            Form1.form1.form3 = null;
        }
    }
}
