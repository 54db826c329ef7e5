using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using OpenQA.Selenium;

namespace quaveDor
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs on its own thread per device; param must be a ThreadEntry, and row text is updated
        /// through SetdataGridViewRow.
        /// </summary>
        public void UpdateThroughBrowser(object param)
        {
        string ip = "";
        int rowIndex = 0;string filePath = "";
        ThreadEntry th = param as ThreadEntry;
        ip = th.ip;
        rowIndex = th.rowIndex;
        filePath = th.filePath;
        SetdataGridViewRow(rowIndex, 1, "准备升级");
        #region 捕获异常
                  var driverService = OpenQA.Selenium.Chrome.ChromeDriverService.CreateDefaultService();
                  driverService.HideCommandPromptWindow = true;
                  var opts = new OpenQA.Selenium.Chrome.ChromeOptions();
            opts.AddArgument( "--headless");
                  OpenQA.Selenium.IWebDriver driver = new OpenQA.Selenium.Chrome.ChromeDriver(driverService, opts);
                  driverServiceList.Add(driverService);
                  iWebDriverList.Add(driver);
                  try
                  {
                      // Credentials are passed in the URL so the browser sends basic
                      // authentication without a login prompt; the fixed sleep below gives the
                      // page time to load before elements are looked up.
                      driver.Navigate().GoToUrl("http://root:root@" + ip + "/#update");

                  System.Threading.Thread.Sleep(3000);

                  string result = driver.FindElement(By.Id("updateLoading")).GetAttribute("style");

                          SetdataGridViewRow(rowIndex, 1, "浏览器升级merge固件");

                          IWebElement fileInput = driver.FindElement(By.Id("file"));

                          System.Threading.Thread.Sleep(1000);

                          fileInput.SendKeys(filePath);

                          System.Threading.Thread.Sleep(1000);

                          IWebElement updateFileButton;
                          // Clicking updateCheck only when the box is unchecked means settings are
                          // kept by default; the upgrade is then started with updateFile either
                          // way.
                          if (checkBox_baoliupeizhi.CheckState == CheckState.Unchecked)
                          {
                          IWebElement updateCheckBox = driver.FindElement(By.Id("updateCheck"));
                             updateCheckBox.Click();

                        SetdataGridViewRow(rowIndex, 1, "不保留配置");
                        System.Threading.Thread.Sleep(1000);
                          }

                          updateFileButton = driver.FindElement(By.Id("updateFile"));
                          updateFileButton.Click();

                  // The style is read again here, but the loop below is what decides completion;
                  // it ends only once the loading element's style contains "display: none".
                  result = driver.FindElement(By.Id("updateLoading")).GetAttribute("style");
                  SetdataGridViewRow(rowIndex, 1, "升级merge固件中...");

                  System.Threading.Thread.Sleep(100);

                  try
                  {
                      int timenum = 0;
                      // There is no upper bound on this loop: it runs until the page hides the
                      // loading element or a FindElement call throws, for example when the device
                      // reboots and the page goes away. Each pass counts as one second in the row
                      // text.
                      while (!result.Contains("display: none"))
                      {
                          result = driver.FindElement(By.Id("updateLoading")).GetAttribute("style");
                          timenum = timenum + 1;
                          SetdataGridViewRow(rowIndex, 1, "升级merge固件" + timenum + "秒");
                          System.Threading.Thread.Sleep(1000);
                      }
                      SetdataGridViewRow(rowIndex, 1, "升级完成!merge固件");
                  }
                  catch (Exception ex)
                  {
                      SetdataGridViewRow(rowIndex, 1, "升级失败1！" + ex.Message);
                  }

                  }
                  catch (Exception ex)
                  {
                      SetdataGridViewRow(rowIndex, 1, "升级失败2！" + ex.Message);
                  }
                  finally
                  {
                // The browser and driver service are always shut down, whether the upgrade
                // succeeded or either catch reported a failure, so headless Chrome processes do
                // not pile up per device.
                System.Threading.Thread.Sleep(1000);
                driver.Close();
                driver.Quit();
                driverService.Dispose();
                driver = null; driverService = null; opts = null;filePath= null;

            }
        #endregion
    }

    public void ScanGetinfo(object param)
        {
            ThreadEntry th = param as ThreadEntry;
            int iplength = th.iplength;
            try
            {
                Getinfo(param);
                   }
          catch(Exception ex)
            {
                Console.WriteLine("1092"+ex.Message);
            }
            try
            {
                // The completed count is capped at iplength so the progress bar never passes its
                // maximum. CurrScannum is decremented even when Getinfo threw, so a failed device
                // still frees its slot.
                lock (scanTotalLock)
                {
                    if (ScanTotalnum < iplength)
                    {
                        ScanTotalnum++;
                    }
                }
                Interlocked.Decrement(ref CurrScannum);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            try
            {
                Scan_SetprogressBarValue(ScanTotalnum, ScanTotalnum.ToString() + "/" + iplength.ToString());
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            };
        }
        /// <summary>
        /// Same flow as ScanGetinfo for the selected-rows scan, but exceptions from Getinfo and the
        /// counters are dropped silently.
        /// </summary>
        public void ScanSelectedGetinfo(object param)
        {
            ThreadEntry th = param as ThreadEntry;
            int iplength = th.iplength;
            try
            {
                Getinfo(param);
            }
            catch
            {
            }
            try
            {
                if (ScanSelectedTotalnum < iplength)
                {
                    Interlocked.Increment(ref ScanSelectedTotalnum);
                }
                Interlocked.Decrement(ref CurrScanSelectednum);
            }
            catch
            {
            }

            try
            {
                ScanSelected_SetprogressBarValue(ScanSelectedTotalnum,ScanSelectedTotalnum.ToString() + "/" + iplength.ToString());
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            };
        }
    }

}
