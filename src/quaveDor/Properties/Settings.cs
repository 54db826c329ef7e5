using System.Collections;
using System.Configuration;

namespace quaveDor.Properties
{
    /// <summary>
    /// User settings that SettingsClass copies to and from the controls. Each default is the value
    /// that InitializeComponent gives the control; the IP list has none, so a first start clears it.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// This single shared instance is used everywhere. Synchronized makes access to it
        /// thread-safe, so worker threads and forms can read it at the same time. Changed values
        /// reach disk only when Save is called.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// This setting has no default value, so on first start the getter returns null. Callers
        /// must handle null before iterating.
        /// </summary>
        [UserScopedSetting]
        public ArrayList CheckListBox1List
        {
            get { return (ArrayList)this["CheckListBox1List"]; }
            set { this["CheckListBox1List"] = value; }
        }

        /// <summary>
        /// User-scoped settings are writable at run time and are kept separately for each user.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string textBox1
        {
            // The cast throws if the stored value is of another type.
            get { return (string)this["textBox1"]; }
            set { this["textBox1"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string textBox_pool1
        {
            get { return (string)this["textBox_pool1"]; }
            set { this["textBox_pool1"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string textBox_pool2
        {
            get { return (string)this["textBox_pool2"]; }
            set { this["textBox_pool2"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string textBox_pool3
        {
            get { return (string)this["textBox_pool3"]; }
            set { this["textBox_pool3"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string textBox_worker1
        {
            get { return (string)this["textBox_worker1"]; }
            set { this["textBox_worker1"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string textBox_worker2
        {
            get { return (string)this["textBox_worker2"]; }
            set { this["textBox_worker2"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string textBox_worker3
        {
            get { return (string)this["textBox_worker3"]; }
            set { this["textBox_worker3"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("123")]
        public string textBox_password1
        {
            get { return (string)this["textBox_password1"]; }
            set { this["textBox_password1"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("123")]
        public string textBox_password2
        {
            get { return (string)this["textBox_password2"]; }
            set { this["textBox_password2"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("123")]
        public string textBox_password3
        {
            get { return (string)this["textBox_password3"]; }
            set { this["textBox_password3"] = value; }
        }

        /// <summary>
        /// Numbers are stored as strings, the way the text box holds them. Parsing, and handling
        /// text that is not a number, is left to the reader.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("10")]
        public string textBox_kuaisupipei1
        {
            get { return (string)this["textBox_kuaisupipei1"]; }
            set { this["textBox_kuaisupipei1"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string textBox_kuaisupipei2
        {
            get { return (string)this["textBox_kuaisupipei2"]; }
            set { this["textBox_kuaisupipei2"] = value; }
        }

        /// <summary>
        /// Stored as one string exactly as typed; splitting it into parts is left to the reader.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("11-79")]
        public string textBox_kuaisupipei4
        {
            get { return (string)this["textBox_kuaisupipei4"]; }
            set { this["textBox_kuaisupipei4"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string textBox_gujianPath
        {
            get { return (string)this["textBox_gujianPath"]; }
            set { this["textBox_gujianPath"] = value; }
        }

        /// <summary>
        /// Like the other numeric fields, this is stored as text rather than as an int.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("5")]
        public string textBox_Update
        {
            get { return (string)this["textBox_Update"]; }
            set { this["textBox_Update"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string textBox_From2Ip
        {
            get { return (string)this["textBox_From2Ip"]; }
            set { this["textBox_From2Ip"] = value; }
        }

        /// <summary>
        /// Bool defaults are written as the text True or False and are converted to bool on first
        /// read.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool checkBox1
        {
            get { return (bool)this["checkBox1"]; }
            set { this["checkBox1"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool checkBox_textbox1
        {
            get { return (bool)this["checkBox_textbox1"]; }
            set { this["checkBox_textbox1"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool checkBox_OnlySuccess
        {
            get { return (bool)this["checkBox_OnlySuccess"]; }
            set { this["checkBox_OnlySuccess"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool checkBox_pool1
        {
            get { return (bool)this["checkBox_pool1"]; }
            set { this["checkBox_pool1"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool checkBox_pool2
        {
            get { return (bool)this["checkBox_pool2"]; }
            set { this["checkBox_pool2"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool checkBox_pool3
        {
            get { return (bool)this["checkBox_pool3"]; }
            set { this["checkBox_pool3"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool checkBox_Model
        {
            get { return (bool)this["checkBox_Model"]; }
            set { this["checkBox_Model"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool checkBox_baoliupeizhi
        {
            get { return (bool)this["checkBox_baoliupeizhi"]; }
            set { this["checkBox_baoliupeizhi"] = value; }
        }

        /// <summary>
        /// The ip, nochange and clear settings form one group for each of 1 to 3, and ip is the
        /// default in each. Only one value per group is true, as a radio group needs. Nothing here
        /// enforces that, so writers must keep exactly one true.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool radioButton_ip1
        {
            get { return (bool)this["radioButton_ip1"]; }
            set { this["radioButton_ip1"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool radioButton_ip2
        {
            get { return (bool)this["radioButton_ip2"]; }
            set { this["radioButton_ip2"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool radioButton_ip3
        {
            get { return (bool)this["radioButton_ip3"]; }
            set { this["radioButton_ip3"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool radioButton_nochange1
        {
            get { return (bool)this["radioButton_nochange1"]; }
            set { this["radioButton_nochange1"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool radioButton_nochange2
        {
            get { return (bool)this["radioButton_nochange2"]; }
            set { this["radioButton_nochange2"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool radioButton_nochange3
        {
            get { return (bool)this["radioButton_nochange3"]; }
            set { this["radioButton_nochange3"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool radioButton_clear1
        {
            get { return (bool)this["radioButton_clear1"]; }
            set { this["radioButton_clear1"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool radioButton_clear2
        {
            get { return (bool)this["radioButton_clear2"]; }
            set { this["radioButton_clear2"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool radioButton_clear3
        {
            get { return (bool)this["radioButton_clear3"]; }
            set { this["radioButton_clear3"] = value; }
        }

        /// <summary>
        /// normal, sleep and digonghao form one group with normal as the default. The same one-true
        /// rule applies.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool radioButton_normal
        {
            get { return (bool)this["radioButton_normal"]; }
            set { this["radioButton_normal"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool radioButton_sleep
        {
            get { return (bool)this["radioButton_sleep"]; }
            set { this["radioButton_sleep"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool radioButton_digonghao
        {
            get { return (bool)this["radioButton_digonghao"]; }
            set { this["radioButton_digonghao"] = value; }
        }
    }
}
