using System.Drawing;
using System.Windows.Forms;

namespace quaveDor
{
    public partial class Form2
    {
        public Label label1;
        public TextBox textBox_From2Ip;
        public Label label2;
        public TextBox textBox_netmask;
        public Label label3;
        public TextBox textBox_gateway;
        public Label label4;
        public TextBox textBox_dns;
        public RadioButton radioButton_static;
        public RadioButton radioButton_DHCP;
        public Button button_setIp;

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.textBox_From2Ip = new TextBox();
            this.label2 = new Label();
            this.textBox_netmask = new TextBox();
            this.label3 = new Label();
            this.textBox_gateway = new TextBox();
            this.label4 = new Label();
            this.textBox_dns = new TextBox();
            this.radioButton_static = new RadioButton();
            this.radioButton_DHCP = new RadioButton();
            this.button_setIp = new Button();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 12);
            this.label1.Text = "新IP（每行一台，按选中行的顺序）：";
            this.textBox_From2Ip.Location = new Point(14, 30);
            this.textBox_From2Ip.Multiline = true;
            this.textBox_From2Ip.Name = "textBox_From2Ip";
            this.textBox_From2Ip.ScrollBars = ScrollBars.Both;
            this.textBox_From2Ip.Size = new Size(200, 200);
            this.textBox_From2Ip.TabIndex = 0;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(230, 33);
            this.label2.Text = "子网掩码：";
            this.textBox_netmask.Location = new Point(300, 30);
            this.textBox_netmask.Name = "textBox_netmask";
            this.textBox_netmask.Size = new Size(120, 21);
            this.textBox_netmask.TabIndex = 1;
            this.textBox_netmask.Text = "255.255.255.0";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(230, 63);
            this.label3.Text = "网关：";
            this.textBox_gateway.Location = new Point(300, 60);
            this.textBox_gateway.Name = "textBox_gateway";
            this.textBox_gateway.Size = new Size(120, 21);
            this.textBox_gateway.TabIndex = 2;
            this.label4.AutoSize = true;
            this.label4.Location = new Point(230, 93);
            this.label4.Text = "DNS：";
            this.textBox_dns.Location = new Point(300, 90);
            this.textBox_dns.Name = "textBox_dns";
            this.textBox_dns.Size = new Size(120, 21);
            this.textBox_dns.TabIndex = 3;
            this.radioButton_static.AutoSize = true;
            this.radioButton_static.Checked = true;
            this.radioButton_static.Location = new Point(232, 122);
            this.radioButton_static.Name = "radioButton_static";
            this.radioButton_static.Size = new Size(47, 16);
            this.radioButton_static.Text = "静态";
            this.radioButton_DHCP.AutoSize = true;
            this.radioButton_DHCP.Location = new Point(300, 122);
            this.radioButton_DHCP.Name = "radioButton_DHCP";
            this.radioButton_DHCP.Size = new Size(47, 16);
            this.radioButton_DHCP.Text = "DHCP";
            this.button_setIp.Location = new Point(345, 205);
            this.button_setIp.Name = "button_setIp";
            this.button_setIp.Size = new Size(75, 23);
            this.button_setIp.TabIndex = 4;
            this.button_setIp.Text = "配置";
            this.button_setIp.UseVisualStyleBackColor = true;
            this.button_setIp.Click += new System.EventHandler(this.button_setIp_Click);
            base.ClientSize = new Size(440, 245);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.textBox_From2Ip);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.textBox_netmask);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.textBox_gateway);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.textBox_dns);
            base.Controls.Add(this.radioButton_static);
            base.Controls.Add(this.radioButton_DHCP);
            base.Controls.Add(this.button_setIp);
            base.Name = "Form2";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "配置ip";
            base.FormClosed += new FormClosedEventHandler(this.Form2_FormClosed);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
