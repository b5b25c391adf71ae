/*
 * Takes a snapshot of the machine's operating system, service pack, display locale, memory, system
 * drive, processor, model and the current user's role, then writes it as labelled lines into
 * txtSystemInfo. GetSystemInfoText runs one WMI query per property, reads the system drive through
 * DriveInfo and checks Windows roles. It places each value after a localized label fetched through
 * GetString. GetSystemInfoString only returns what that text box holds, so GetSystemInfoText must
 * run first to get a report. Any exception inside the gathering goes to HandleException and leaves
 * the box unchanged.
 */
using System;
using System.Globalization;
using System.IO;
using System.Management;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.App.UI.EnvPages
{
    /// <summary>
    /// SystemInfo.xaml 的交互逻辑
    /// </summary>
    public partial class SystemInfo : LingualUserControl
    {
        public SystemInfo()
        {
            InitializeComponent();

            // Empty at start, so GetSystemInfoString returns an empty string until
            // GetSystemInfoText has completed without error.
            txtSystemInfo.Text = "";
        }

        /// <summary>
        /// 獲取系統配置資訊.
        /// </summary>
        public void GetSystemInfoText()
        {
            try
            {
                // Each value keeps this default when a query returns no instance or, for the
                // string reads, a null property, so the report still prints the label followed by
                // an empty string or zero.
                string sCaption = "";                       // 操作系統
                string sCSDVersion = "";                    // 操作系統版本
                string sAuth = "";                          // 使用者權限
                string sLocale = "";                        // 顯示語系
                ulong nTotalVisibleMemorySize = 0;          // 物理記憶體大小
                ulong nFreePhysicalMemory = 0;              // 空閒物理記憶體大小
                ulong nTotalVirtualMemorySize = 0;          // 虛擬記憶體大小
                ulong nFreeVirtualMemory = 0;               // 空閒虛擬記憶體大小
                string sProcessorName = "";                 // 處理器名稱
                string sModel = "";                         // 系統版本
                string sSystemDrive = "";                   // 系統碟
                long nSysDriveTotalSize = 0;                // 系統碟大小
                long nSysDriveTotalFreeSpace = 0;           // 系統碟使用量

                StringBuilder sbSystemInfo = new StringBuilder();

                #region 系統
                // 操作系統
                using (ManagementObjectSearcher mmo = new ManagementObjectSearcher("Select Caption From Win32_OperatingSystem"))
                {
                    // Each searcher here selects a single property and loops over all returned
                    // instances, so when several come back the last one's value is kept.
                    foreach (ManagementObject mo in mmo.Get())
                    {
                        if (mo["Caption"] != null)
                        {
                            sCaption = mo["Caption"].ToString();
                        }
                    }
                }

                //操作系統版本
                using (ManagementObjectSearcher mmo = new ManagementObjectSearcher("Select CSDVersion From Win32_OperatingSystem"))
                {
                    foreach (ManagementObject mo in mmo.Get())
                    {
                        if (mo["CSDVersion"] != null)
                        {
                            sCSDVersion = mo["CSDVersion"].ToString();
                        }
                    }
                }

                // 顯示語系
                using (ManagementObjectSearcher mmo = new ManagementObjectSearcher("Select Locale From Win32_OperatingSystem"))
                {
                    foreach (ManagementObject mo in mmo.Get())
                    {
                        if (mo["Locale"] != null)
                        {
                            // Locale arrives as a hexadecimal string, so it is parsed in base 16
                            // before being used as a culture identifier: "0409" becomes 1033, and
                            // that culture's DisplayName is shown.
                            sLocale = new CultureInfo(Convert.ToInt32(mo["Locale"].ToString(), 16)).DisplayName;
                        }
                    }
                }

                // 物理内存
                using (ManagementObjectSearcher mmo = new ManagementObjectSearcher("Select TotalVisibleMemorySize From Win32_OperatingSystem"))
                {
                    foreach (ManagementObject mo in mmo.Get())
                    {
                        // Unlike the string reads, this value is unboxed straight to ulong with no
                        // null check, so the property must arrive as a boxed UInt64. The number is
                        // shown as returned, and its unit text comes from a separate resource
                        // string.
                        nTotalVisibleMemorySize = (ulong)mo["TotalVisibleMemorySize"];
                    }
                }

                // 空閒物理内存
                using (ManagementObjectSearcher mmo = new ManagementObjectSearcher("Select FreePhysicalMemory From Win32_OperatingSystem"))
                {
                    foreach (ManagementObject mo in mmo.Get())
                    {
                        nFreePhysicalMemory = (ulong)mo["FreePhysicalMemory"];
                    }
                }

                // 虛擬記憶體大小
                using (ManagementObjectSearcher mmo = new ManagementObjectSearcher("Select TotalVirtualMemorySize From Win32_OperatingSystem"))
                {
                    foreach (ManagementObject mo in mmo.Get())
                    {
                        nTotalVirtualMemorySize = (ulong)mo["TotalVirtualMemorySize"];
                    }
                }

                // 空閒虛擬記憶體大小
                using (ManagementObjectSearcher mmo = new ManagementObjectSearcher("Select FreeVirtualMemory From Win32_OperatingSystem"))
                {
                    foreach (ManagementObject mo in mmo.Get())
                    {
                        nFreeVirtualMemory = (ulong)mo["FreeVirtualMemory"];
                    }
                }

                // 系統碟及容量
                using (ManagementObjectSearcher mo = new ManagementObjectSearcher("Select SystemDrive From Win32_OperatingSystem"))
                {
                    foreach (ManagementObject obj in mo.Get())
                    {
                        sSystemDrive = obj["SystemDrive"] as string;

                        // DriveInfo is built from the first character only, so a SystemDrive of
                        // "C:" becomes the drive letter "C".
                        DriveInfo driver = new DriveInfo(sSystemDrive.Substring(0, 1));

                        // Both sizes are in bytes, and TotalFreeSpace counts all free space on the
                        // volume, not only what the current user's quota allows.
                        nSysDriveTotalSize = driver.TotalSize;                    //總大小
                        nSysDriveTotalFreeSpace = driver.TotalFreeSpace;          //可用空間大小
                    }
                }

                // CPU名称
                using (ManagementObjectSearcher mmo = new ManagementObjectSearcher("Select Name From Win32_Processor"))
                {
                    foreach (ManagementObject mo in mmo.Get())
                    {
                        if (mo["Name"] != null)
                        {
                            // On machines with several processors the loop keeps the last
                            // processor's name.
                            sProcessorName = mo["Name"].ToString();
                        }
                    }
                }

                // 系統型號
                using (ManagementObjectSearcher mo = new ManagementObjectSearcher("Select Model From Win32_ComputerSystem"))
                {
                    foreach (ManagementObject obj in mo.Get())
                    {
                        if (obj["Model"] != null)
                        {
                            sModel = obj["Model"] as string;
                        }
                    }
                }

                // 是否具有管理員權限.
                AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);

                // The cast relies on the SetPrincipalPolicy call just above, which tells the
                // application domain to attach a WindowsPrincipal for the current Windows user to
                // its threads.
                WindowsPrincipal principal = (WindowsPrincipal)Thread.CurrentPrincipal;
                // Administrator is tested before User, so an account in both roles gets the admin
                // label, and one in neither falls through to the AuthManager.Text label.
                if (principal.IsInRole(WindowsBuiltInRole.Administrator))
                {
                    sAuth = GetString("AuthAdmin.Text");
                }
                else if (principal.IsInRole(WindowsBuiltInRole.User))
                {
                    sAuth = GetString("AuthUser.Text");
                }
                else
                {
                    sAuth = GetString("AuthManager.Text");
                }
                #endregion

                // Each report line is a localized label from GetString followed directly by its
                // value, with no separator added here, in a fixed order starting with the
                // operating system.
                sbSystemInfo.AppendFormat("{0}{1}", GetString("Os.Text"), sCaption);
                sbSystemInfo.AppendLine();
                sbSystemInfo.AppendFormat("{0}{1}", GetString("Sp.Text"), sCSDVersion);
                sbSystemInfo.AppendLine();
                sbSystemInfo.AppendFormat("{0}{1}", GetString("Auth.Text"), sAuth);
                sbSystemInfo.AppendLine();
                sbSystemInfo.AppendFormat("{0}{1}", GetString("Locale.Text"), sLocale);
                sbSystemInfo.AppendLine();
                sbSystemInfo.AppendFormat("{0}{1}", GetString("Computer.Text"), sModel);
                sbSystemInfo.AppendLine();
                sbSystemInfo.AppendFormat("{0}{1}", GetString("Cpu.Text"), sProcessorName);
                sbSystemInfo.AppendLine();
                // The N format uses the current culture's group separator and two decimals, so
                // 8388608 prints as "8,388,608.00" under en-US, followed by the unit label from
                // its own resource key.
                sbSystemInfo.AppendFormat("{0}{1:N}{2}", GetString("MemSize.Text"), nTotalVisibleMemorySize, GetString("MemSizeU.Text"));
                sbSystemInfo.AppendLine();
                sbSystemInfo.AppendFormat("{0}{1:N}{2}", GetString("FreeMemSize.Text"), nFreePhysicalMemory, GetString("FreeMemSizeU.Text"));
                sbSystemInfo.AppendLine();
                sbSystemInfo.AppendFormat("{0}{1:N}{2}", GetString("VirtualMemSize.Text"), nTotalVirtualMemorySize, GetString("VirtualMemSizeU.Text"));
                sbSystemInfo.AppendLine();
                sbSystemInfo.AppendFormat("{0}{1:N}{2}", GetString("FreeVirtualMemSize.Text"), nFreeVirtualMemory, GetString("FreeVirtualMemSizeU.Text"));
                sbSystemInfo.AppendLine();
                // This line shows the system drive's name, such as "C:", rather than a size.
                sbSystemInfo.AppendFormat("{0}{1}", GetString("SysDriveSize.Text"), sSystemDrive);
                sbSystemInfo.AppendLine();
                // Drive sizes are the raw byte counts from DriveInfo, formatted the same way as
                // the memory figures.
                sbSystemInfo.AppendFormat("{0}{1:N}{2}", GetString("DriveMaxSize.Text"), nSysDriveTotalSize, GetString("DriveMaxSizeU.Text"));
                sbSystemInfo.AppendLine();
                sbSystemInfo.AppendFormat("{0}{1:N}{2}", GetString("DriveFreeSize.Text"), nSysDriveTotalFreeSpace, GetString("DriveFreeSizeU.Text"));
                sbSystemInfo.AppendLine();

                // The text is assigned only after every value has been gathered, so an exception
                // anywhere above leaves the box with its previous content.
                txtSystemInfo.Text = sbSystemInfo.ToString();
            }
            catch (Exception oEx)
            {
                HandleException(oEx, true);
            }
        }

        /// <summary>
        /// 獲取系統配置資訊.
        /// </summary>
        public string GetSystemInfoString()
        {
            // Returns the last report written by GetSystemInfoText, or an empty string if it has
            // not yet run successfully.
            return txtSystemInfo.Text;
        }
    }
}
