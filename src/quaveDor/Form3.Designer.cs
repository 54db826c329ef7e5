using System.Drawing;
using System.Windows.Forms;

namespace quaveDor
{
    public partial class Form3
    {
        public Label label1;
        public TextBox textBox2;
        public Label label2;
        public TextBox textBox1;
        public Button button_save;

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.textBox2 = new TextBox();
            this.label2 = new Label();
            this.textBox1 = new TextBox();
            this.button_save = new Button();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "名称：";
            this.textBox2.Location = new Point(60, 12);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new Size(200, 21);
            this.textBox2.TabIndex = 0;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Text = "IP：";
            this.textBox1.Location = new Point(60, 42);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = ScrollBars.Both;
            this.textBox1.Size = new Size(200, 160);
            this.textBox1.TabIndex = 1;
            this.button_save.Location = new Point(185, 212);
            this.button_save.Name = "button_save";
            this.button_save.Size = new Size(75, 23);
            this.button_save.TabIndex = 2;
            this.button_save.Text = "保存";
            this.button_save.UseVisualStyleBackColor = true;
            this.button_save.Click += new System.EventHandler(this.button_save_Click);
            base.ClientSize = new Size(280, 250);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.textBox2);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.textBox1);
            base.Controls.Add(this.button_save);
            base.Name = "Form3";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "IP范围";
            base.FormClosed += new FormClosedEventHandler(this.Form3_FormClosed);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
