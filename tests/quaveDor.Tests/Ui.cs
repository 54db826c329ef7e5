using System;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace quaveDor.Tests
{
    /// <summary>
    /// One window thread for the whole run: the forms are made, clicked and read on it, as in the
    /// program, while the jobs' own threads write to them through Invoke.
    /// </summary>
    public static class Ui
    {
        private static readonly SynchronizationContext context;
        // What the next message boxes are answered with, and the file name the next file dialog
        // takes.
        public static DialogResult Answer = DialogResult.OK;
        public static string SaveAs;

        static Ui()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            SynchronizationContext made = null;
            Thread thread = new Thread(() =>
            {
                made = new WindowsFormsSynchronizationContext();
                SynchronizationContext.SetSynchronizationContext(made);
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) => AnswerMessageBoxes();
                timer.Start();
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            context = made;
        }

        private static void AnswerMessageBoxes()
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                box.DialogResult = Answer;
            }
            // Mono's file dialog: its form holds the dialog, which holds the name box and button.
            Form dialogForm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm");
            if (dialogForm != null && SaveAs != null)
            {
                object dialog = Field(dialogForm, "owner");
                ((ComboBox)Field(dialog, "fileNameComboBox")).Text = SaveAs;
                SaveAs = null;
                Button save = (Button)Field(dialog, "openSaveButton");
                // Later, so that this tick ends before the dialog's own prompt opens.
                dialogForm.BeginInvoke(new Action(() => save.PerformClick()));
            }
        }

        private static object Field(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return field.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static T Run<T>(Func<T> func)
        {
            T result = default(T);
            Exception error = null;
            context.Send(_ =>
            {
                try { result = func(); }
                catch (Exception ex) { error = ex; }
            }, null);
            if (error != null)
            {
                throw new Exception(error.Message, error);
            }
            return result;
        }

        public static void Run(Action action)
        {
            Run(() => { action(); return 0; });
        }

        public static void Click(Button button)
        {
            Run(() => button.PerformClick());
        }

        // Handlers that the designer wires to events other than a button's click.
        public static void Call(object target, string method, params object[] args)
        {
            Run(() => target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args));
        }

        public static void WaitUntil(Func<bool> done, int seconds = 60, Func<string> state = null)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!Run(done))
            {
                Assert.True(DateTime.Now < end, "timed out " + (state == null ? "" : Run(state)));
                Thread.Sleep(200);
            }
        }
    }

    public static class Stub
    {
        // What the miner stand-in holds now for the miner at ip.
        public static JObject State(string ip)
        {
            WebClient client = new WebClient { Encoding = Encoding.UTF8 };
            return JObject.Parse(client.DownloadString("http://127.0.0.1/stub/state?ip=" + ip));
        }
    }

    /// <summary>
    /// A shown main window, closed without its confirmation and with its web server stopped.
    /// </summary>
    public class Window : IDisposable
    {
        public readonly Form1 Form;

        // A window that starts from the default settings unless keepSettings.
        public Window(bool keepSettings = false)
        {
            if (!keepSettings)
            {
                // Each setting back to its default (Reset keeps saved values under Mono).
                quaveDor.Properties.Settings settings = quaveDor.Properties.Settings.Default;
                foreach (System.Configuration.SettingsProperty property in settings.Properties)
                {
                    string value = property.DefaultValue as string;
                    settings[property.Name] = value == null ? null : System.ComponentModel.TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(value);
                }
            }
            Form = Ui.Run(() => { Form1 form = new Form1(); form.Show(); return form; });
        }

        public string Cell(int row, int cell)
        {
            return Ui.Run(() => Convert.ToString(Form.dataGridView1.Rows[row].Cells[cell].Value));
        }

        public void Select(params int[] rows)
        {
            Ui.Run(() =>
            {
                Form.dataGridView1.ClearSelection();
                foreach (int row in rows)
                {
                    Form.dataGridView1.Rows[row].Cells[0].Selected = true;
                }
            });
        }

        // Builds the grid from textBox1's lines, as 创建IP表 does.
        public void Build(string lines)
        {
            Ui.Run(() =>
            {
                Form.checkBox_textbox1.Checked = true;
                Form.textBox1.Text = lines;
            });
            Ui.Click(Form.button_build);
            Ui.WaitUntil(() => Form.label_Scan.Text.StartsWith("总台数"));
        }

        public string Status(int row)
        {
            return Cell(row, 1);
        }

        // Runs a job over the rows and waits until its label reaches n/n and the rows' status
        // is no longer a scanning one.
        public void Run(Button button, Label label, params int[] rows)
        {
            Run(button, label, true, rows);
        }

        public void Run(Button button, Label label, bool waitStatus, params int[] rows)
        {
            Select(rows);
            Ui.Run(() =>
            {
                label.Text = "";
                foreach (int row in rows)
                {
                    Form.dataGridView1.Rows[row].Cells[1].Value = "正在扫描";
                }
            });
            Ui.Click(button);
            Ui.WaitUntil(() => label.Text == rows.Length + "/" + rows.Length && Form.button_scan.Enabled && (!waitStatus || rows.All(r =>
            {
                string status = Convert.ToString(Form.dataGridView1.Rows[r].Cells[1].Value);
                return !status.StartsWith("正在") && !status.StartsWith("扫描") && !status.StartsWith("准备");
            })), 120, () => label.Text + " " + string.Join(",", rows.Select(r => Convert.ToString(Form.dataGridView1.Rows[r].Cells[1].Value))));
        }

        public void ScanSelected(params int[] rows)
        {
            Run(Form.button_Scan_Selected, Form.label_ScanSelected, rows);
        }

        public void Dispose()
        {
            Ui.Run(() =>
            {
                Form.webServer.Stop();
                Form.Dispose();
            });
        }
    }
}
