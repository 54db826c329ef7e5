/*
 * Declares the form's delegate types and three nested helper classes. ThreadEntry bundles an
 * index, an IP string, its length, a grid row index and, optionally, a file path into one object.
 * ItemDatabase parses a JSON string when it is constructed and looks up Item objects by ID in its
 * own list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Management;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using ServiceStack.Text;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.Util;
using Microsoft.CSharp.RuntimeBinder;
using System.Web;

namespace quaveDor
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        private delegate void AdddataGridViewRow_delegate(int count);
        /// <summary>
        /// Most of these delegates share the (int, string) shape, so one method with that signature
        /// fits any of them.
        /// </summary>
        private delegate void AntChangeModel_SetprogressBarValue_delegate(int i, string recvStr);
        private delegate void AntChangeModel_SetprogressBar_delegate(int i, string recvStr);
        private delegate void Blink_SetprogressBarValue_delegate(int i, string recvStr);
        private delegate void Blink_SetprogressBar_delegate(int i, string recvStr);
        /// <summary>
        /// Takes both the row's index and the row object itself.
        /// </summary>
        private delegate void DeldataGridViewRow_delegate(int rowIndex, System.Windows.Forms.DataGridViewRow row);
        private delegate void GetcomboBox_chaoPing_delegate(int i, string recvStr);
        private delegate void GoldChangeModel_SetprogressBarValue_delegate(int i, string recvStr);
        private delegate void GoldChangeModel_SetprogressBar_delegate(int i, string recvStr);
        /// <summary>
        /// The only public delegate here and the only one with a return value, a string.
        /// </summary>
        public delegate string MethodCaller(int i, string name);
        private delegate void Reboot_SetprogressBarValue_delegate(int i, string recvStr);
        private delegate void Reboot_SetprogressBar_delegate(int i, string recvStr);
        private delegate void ScanSelected_SetprogressBarValue_delegate(int i, string recvStr);
        private delegate void ScanSelected_SetprogressBar_delegate(int i, string recvStr);
        private delegate void Scan_SetprogressBarValue_delegate(int i, string recvStr);
        private delegate void Scan_SetprogressBar_delegate(int i, string recvStr);
        private delegate void SetButton_Scan_Enable_delegate(int btn, string recvStr);
        private delegate void SetButton_Update_delegate(int btn, string recvStr);
        private delegate void SetLabel_PowerNum_delegate(int i, string recvStr);
        private delegate void SetLabel_TempHighNum_delegate(int i, string recvStr);
        private delegate void SetLabel_fanNum_delegate(int i, string recvStr);
        private delegate void SetLabel_pingbutong_delegate(int i, string recvStr);
        private delegate void SetLabel_zhengchang_delegate(int i, string recvStr);
        private delegate void SetLabelText_banNum_delegate(int i, string recvStr);
        private delegate void SetLabelText_minerNum_delegate(int i, string recvStr);
        private delegate void SetPool_SetprogressBarValue_delegate(int i, string recvStr);
        private delegate void SetPool_SetprogressBar_delegate(int i, string recvStr);
        private delegate void SetdataGridViewColumnSort_delegate(string recvStr);
        /// <summary>
        /// The row and cell indices address one grid cell, and recvStr is the text for it.
        /// </summary>
        private delegate void SetdataGridViewRow_delegate(int row, int cell, string recvStr);
        private delegate void Update_SetprogressBarValue_delegate(int i, string recvStr);
        private delegate void Update_SetprogressBar_delegate(int i, string recvStr);
    }
}

namespace quaveDor
{
    public partial class Form1
    {
        /// <summary>
        /// Holds all of its values in one object, so they can be passed around as a single
        /// argument.
        /// </summary>
        public class ThreadEntry
        {
            public int i { get; set; }
            public string ip { get; set; }
            public int rowIndex { get; set; }
            public int iplength { get; set; }
            public string filePath { get; set; }
            /// <summary>
            /// This overload leaves filePath null, so code that reads filePath must allow for null.
            /// </summary>
            public ThreadEntry(int i, string ip, int iplength, int rowIndex)
            {
                this.i = i;
                this.ip = ip;
                this.iplength = iplength;
                this.rowIndex = rowIndex;
            }
            /// <summary>
            /// Same as the overload above, but also stores a file path.
            /// </summary>
            public ThreadEntry(int i, string ip, int iplength, int rowIndex, string filePath)
            {
                this.i = i;
                this.ip = ip;
                this.iplength = iplength;
                this.rowIndex = rowIndex;
                this.filePath = filePath;
            }
        }
        /// <summary>
        /// Holds the parsed JSON tree alongside a separate typed list of Item objects.
        /// </summary>
        public class ItemDatabase
        {
            private ThirdParty.Json.LitJson.JsonData itemData;
            private List<Item> database = new List<Item>();
            public ItemDatabase(string str)
            {
                // Parses the whole string into a JsonData tree; malformed JSON makes ToObject
                // throw, so the constructor fails with it.
                itemData = ThirdParty.Json.LitJson.JsonMapper.ToObject(str);
                SaveItemData();
            }
            private void SaveItemData()
            {
                // Walks the parsed data by index, using its Count; for example, "[1,2]" gives
                // Count 2 and writes two lines to the console.
                for (int a = 0; a < itemData.Count; a++)
                {
                    Console.WriteLine("itemData" + itemData[a].ToString());
                }
            }
            public Item GetItemData(int _id)
            {
                // Linear search that returns the first Item whose ID matches, so with duplicate
                // IDs the earliest one wins; an empty list or no match gives null.
                for (int a = 0; a < database.Count; a++)
                {
                    if (_id == database[a].ID)
                    {
                        return database[a];
                    }
                }
                return null;
            }
        }
        public class Item
        {
            public int ID { get; set; }
            public string Name { get; set; }
            public int Level { get; set; }
            /// <summary>
            /// Copies the three arguments straight into the public properties, which stay settable
            /// afterwards.
            /// </summary>
            public Item(int _id, string _name, int _level)
            {
                ID = _id;
                Name = _name;
                Level = _level;
            }
        }
    }
}
