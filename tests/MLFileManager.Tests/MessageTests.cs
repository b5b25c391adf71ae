using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.MLFileManager.Windows;
using Xunit;
using Manager = TELRIVIA.MLV5.MLFileManager.Windows.Manager;

namespace MLFileManager.Tests
{
    /// <summary>
    /// The texts the start and the delete/move paths show, and the clear-stack message one window sends the others.
    /// GetString/GetBaseString look the keys up in WPF resource dictionaries, which Mono cannot load, so the
    /// dictionaries are read here as the XML files they are.
    /// </summary>
    public class MessageTests
    {
        private static HashSet<string> Keys(string relativePath, [CallerFilePath] string testFile = "")
        {
            string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(testFile), "..", ".."));
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            return new HashSet<string>(XDocument.Load(Path.Combine(root, relativePath)).Root.Elements().Select(e => (string)e.Attribute(x + "Key")));
        }

        [Fact]
        public void StartAndDeleteMessagesFindTheirTexts()
        {
            // App.Manager.ShowLicenseTypeIsNotOnlineMessageBox names the licence type through ManagerBase's dictionary.
            HashSet<string> baseKeys = Keys("012_TELRIVIAMLV5/src/Common/App/String.xaml");
            foreach (LicenseAuthenticationType type in Enum.GetValues(typeof(LicenseAuthenticationType)))
            {
                Assert.Contains(string.Format("LicenseAuthenticationType.{0}", type), baseKeys);
            }
            HashSet<string> appKeys = Keys("015_TELRIVIAMLV5MLFileManager/src/App/String.xaml");
            foreach (string key in new[] { "W_LicenseNotRegistered", "W_CannotLoadServerConnectionSettingsWithError", "W_LicenseTypeIsNotOnline", "W_DeviceInfoNotFound", "W_ServiceNotRunning", "W_CannotLaunchApplicationWhileOffline" })
            {
                Assert.Contains("MessageBoxText." + key, appKeys);
            }

            // Windows.Manager.DeleteItems (one item in use, the confirmation, the items left) and MoveSelectedItem (a file in use).
            HashSet<string> windowKeys = Keys("015_TELRIVIAMLV5MLFileManager/src/Windows/String.xaml");
            foreach (string key in new[] { "DeleteCommand.CannotDeleteFile.Message", "DeleteCommand.CannotDeleteFolder.Message", "DeleteCommand.ConfirmDeleteSingleItem.Message", "DeleteCommand.ConfirmDeleteMultipleItems.Message", "DeleteCommand.NotDeletedItemsList.Message", "MessageBoxText.W_CannotMoveFile_FileInUse", "MessageBoxText.W_CannotMoveFolder_FileInUse" })
            {
                Assert.Contains(key, windowKeys);
            }
        }

        [Fact]
        public void ClearStackMessageArrivesWholeInTheOtherWindow()
        {
            Type copyData = typeof(Manager).Assembly.GetType("TELRIVIA.MLV5.MLFileManager.Native.NativeMethods+COPYDATASTRUCT", true);
            FieldInfo lpData = copyData.GetField("lpData");
            int lpDataOffset = Marshal.OffsetOf(copyData, "lpData").ToInt32();
            foreach (ItemOperationType type in new[] { ItemOperationType.Cut, ItemOperationType.Copy })
            {
                // As Windows.Manager.SendClearStackMessage fills the structure it hands SendMessage.
                string args = Manager.WindowAction.GetClearStackAction(type);
                object sent = Activator.CreateInstance(copyData);
                lpData.SetValue(sent, args);
                copyData.GetField("cbData").SetValue(sent, args.Length + 1);

                IntPtr message = Marshal.AllocHGlobal(Marshal.SizeOf(copyData));
                IntPtr received = Marshal.AllocHGlobal(args.Length * 4 + 8);
                try
                {
                    Marshal.StructureToPtr(sent, message, false);
                    // Windows hands the receiving process a copy of cbData bytes from lpData.
                    byte[] bytes = new byte[args.Length * 4 + 8];
                    IntPtr senderData = Marshal.ReadIntPtr(message, lpDataOffset);
                    Marshal.Copy(senderData, bytes, 0, args.Length + 1);
                    Marshal.DestroyStructure(message, copyData);
                    Marshal.Copy(bytes, 0, received, bytes.Length);
                    Marshal.WriteIntPtr(message, lpDataOffset, received);

                    // As MainWindow.WndProc reads it.
                    Assert.Equal(args, lpData.GetValue(Marshal.PtrToStructure(message, copyData)));
                }
                finally
                {
                    Marshal.FreeHGlobal(received);
                    Marshal.FreeHGlobal(message);
                }
            }
        }
    }
}
