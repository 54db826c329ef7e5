/*
 * Declares a base class with four empty virtual operations: setting an IP, changing the pool,
 * reading info and restarting. It also declares two plain data holders made only of string
 * properties, one for the status a machine reports and one for pool and tuning settings to send.
 * The base methods do nothing, so a subclass must override each one it relies on. GetInfo returns
 * nothing, and none of the base methods take or return either data holder. The three classes share
 * no state.
 */
using autoRouteLogin;
using quaveDor;
using Newtonsoft.Json;
using System.Management;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Web.Configuration;
using System.Windows.Forms.VisualStyles;

namespace quaveDor.Communicator
{
    /// <summary>
    /// Every method body is empty, so calling any method on an instance of this base type has no
    /// effect. SetIP, ChangePool and Restart each take a single string rather than a
    /// CommunicateInfo or MinePool object.
    /// </summary>
    public class CommunicatorBase
    {
        // 设置机器ip
        public virtual void SetIP(string ip)
        {
        }
        // 修改矿池
        public virtual void ChangePool(string pool)
        {
        }
        // 获取机器信息
        public virtual void GetInfo()
        {
            
        }
        // 重启
        public virtual void Restart(string ip)
        {

        }

    }
    // 设置机器返回信息
    public class CommunicateInfo
    {
        /// <summary>
        /// Every property is a string, including numeric readings such as hash rates, runtime,
        /// temperatures and fan speeds, so callers must parse them themselves. The Chinese comment
        /// placed below each property describes the property above it. Coded fields such as
        /// ledcontrol (0, 1 or 2) are not checked by the type, so any text can be stored there.
        /// </summary>
        public string ip { get; set; }
        // 矿机Ip
        public string pool1 { get; set; }
        // 矿池1IP.端口
        public string pool2 { get; set; }
        // 矿池2IP.端口
        public string pool3 { get; set; }
        // 矿池3IP.端口
        public string worker1 { get; set; }
        // 矿机1帐户.矿工名
        public string worker2 { get; set; }
        // 矿机2帐户.矿工名
        public string worker3 { get; set; }
        // 矿机3帐户.矿工名
        public string password1 { get; set; }
        // 矿池1帐户.密码
        public string password2 { get; set; }
        // 矿池2帐户.密码
        public string password3 { get; set; }
        // 矿池3帐户.密码
        public string Minerstate { get; set; }
        // 矿机状态
        public string model { get; set; }
        // 矿机型号
        public string workModel { get; set; }
        // 工作模式
        public string hash { get; set; }
        // 实时算力
        public string avghash { get; set; }
        // 平均算力
        public string runtime { get; set; }
        // 运行时间
        public string fault_code { get; set; }
        // 故障代码
        public string sisc1 { get; set; }
        // 有效分享1
        public string sisc2 { get; set; }
        // 有效分享2
        public string sisc3 { get; set; }
        // 有效分享3
        public string frequency1 { get; set; }
        // 频率1
        public string frequency2 { get; set; }
        // 频率2
        public string frequency3 { get; set; }
        // 频率3
        public string frequency4 { get; set; }
        // 频率-算力板4
        public string highestTemperature { get; set; }
        // 最大芯片温度
        public string temperature1 { get; set; }
        // 温度1
        public string temperature2 { get; set; }
        // 温度2
        public string temperature3 { get; set; }
        // 温度3
        public string temperature4 { get; set; }
        // 温度-算力板4
        public string fan1 { get; set; }
        // 风扇转速左
        public string fan2 { get; set; }
        // 风扇转速中
        public string fan3 { get; set; }
        // 风扇转速右
        public string fan4 { get; set; }
        // 风扇-算力板4
        public string gujian { get; set; }
        // 固件信息
        public string yingjian { get; set; }
        // 硬件信息
        public string ruanjian { get; set; }
        // 软件信息
        public string mac { get; set; }
        // MAC地址
        public string ipstate { get; set; }
        // Ip 状态
        public string network { get; set; }
        // 网络模式
        public string gateway { get; set; }
        // 网关
        public string dns { get; set; }
        // DNS
        public string suanliban1 { get; set; }
        // 算力板1
        public string suanliban2 { get; set; }
        // 算力板2
        public string suanliban3 { get; set; }
        // 算力板3
        public string bad_chip_Position1 { get; set; }
        // 坏掉芯片1
        public string bad_chip_Position2 { get; set; }
        // 坏掉芯片2
        public string bad_chip_Position3 { get; set; }
        // 坏掉芯片3
        public string ledcontrol { get; set; }
        // 指示灯控制 0关闭 1开启常 2闪烁
    }
    // 修改矿池器参数
    public class MinePool
    {
        /// <summary>
        /// This class uses the same pattern as CommunicateInfo, with each comment following the
        /// property it describes. All values travel as strings, including the numeric codes noted,
        /// for example nobeeper 1 or 2, work_mode 0 to 2 and comboBox_chaoPing H0, H2 or H8. An
        /// out-of-range code is therefore accepted here, and any checking has to happen wherever
        /// these values are used.
        /// </summary>
        public string ip { get; set; }
        // 矿池IP.端口
        public string pool1 { get; set; }
        // 矿池IP.端口
        public string pool2 { get; set; }
        // 矿池IP.端口
        public string pool3 { get; set; }
        // 矿池IP.端口
        public string worker1 { get; set; }
        // 矿池帐户.矿工名
        public string worker2 { get; set; }
        // 矿池帐户.矿工名
        public string worker3 { get; set; }
        // 矿池帐户.矿工名
        public string password1 { get; set; }
        // 矿池密码
        public string password2 { get; set; }
        // 矿池密码
        public string password3 { get; set; }
        // 矿池密码
        public string nobeeper { get; set; }
        // 报警蜂鸣器 1静音 2开启
        public string notempoverctrl { get; set; }
        // 温度保护机制 0关闭 1开启
        public string fan_customize_switch { get; set; }
        // 风扇模式 0自动 1手动
        public string fan_customize_value { get; set; }
        // 风扇转速
        public string freq { get; set; }
        // 设置频率
        public string voltage { get; set; }
        // 设置电压
        public string work_mode { get; set; }
        // 工作模式 0正常模式 1电力调节 2温度保护
        public string autoTune { get; set; }
        // 自动调频 0关闭 1开启
        public string comboBox_chaoPing { get; set; }
        // 超频等级 H0低 H2中 H8高
        public string bitmainHashratePercent { get; set; }
        // 目标算力
        public string bitmainExHashrate { get; set; }
        // 额定算力
    }
}
