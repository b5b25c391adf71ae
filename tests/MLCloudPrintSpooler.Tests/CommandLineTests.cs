using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using Xunit;
using AppManager = TELRIVIA.MLV5.MLCloudPrintSpooler.App.Manager;

namespace MLCloudPrintSpooler.Tests
{
    /// <summary>
    /// The start class hands the process command line to App.Manager.CheckCommandLineFunction, which reads
    /// Environment.GetCommandLineArgs(); so each case starts this test assembly as a program with that command line
    /// (Main below prints what the function decided).
    /// </summary>
    public class CommandLineTests
    {
        public static int Main(string[] args)
        {
            bool bResult = AppManager.CheckCommandLineFunction(false, out string sArgument, out bool bMain, out bool bJob, out bool bTray);
            Console.WriteLine(string.Join("|", bResult, sArgument, bMain, bJob, bTray));
            return 0;
        }

        private static string Start(string sExePath, string sArguments)
        {
            bool bMono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(bMono ? "mono" : sExePath, (bMono ? "\"" + sExePath + "\" " : "") + sArguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process process = Process.Start(info))
            {
                string sOutput = process.StandardOutput.ReadToEnd().Trim() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return sOutput;
            }
        }

        // The test runner loads a shadow copy; the program is started from the build folder, beside its references.
        private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        private static string Start(string sArguments)
        {
            return Start(Path.Combine(Folder, "MLCloudPrintSpooler.Tests.exe"), sArguments);
        }

        [Fact]
        public void JobWindowArgumentsOpenTheJobWindowOfThatDevice()
        {
            // MLCommon's print manager and the desktop shortcut start "MLCloudPrintSpooler.exe /jw <deviceId> <name>".
            Assert.Equal("True|/jw 12 Label-A|False|True|False", Start("/jw 12 Label-A"));
            // The shortcut quotes a name with spaces; the instance that opens the window reads it back whole.
            Assert.Equal("True|/jw 12 Label A|False|True|False", Start("/jw 12 \"Label A\""));
            var app = (AppManager)FormatterServices.GetUninitializedObject(typeof(AppManager));
            Assert.Equal("Label A", app.GetDeviceNameArg("/jw 12 Label A"));
        }

        [Fact]
        public void TaskTrayArgumentsAreJoinedForTheRunningInstance()
        {
            // The printer name may hold spaces, so the parts travel joined by "<-->" (GetTasktrayArg splits them).
            Assert.Equal("True|/ti<-->3<-->Label A<-->7|False|False|True", Start("/ti 3 \"Label A\" 7"));
        }

        [Fact]
        public void BareStartOfTheProgramOpensTheMainWindow()
        {
            // Only a start of the file named MLCloudPrintSpooler.exe opens the main window; the check takes the
            // name after the last backslash of the Windows path. A copy whose file name carries that backslash
            // (bin\MLCloudPrintSpooler.exe, beside the program it references) stands for such a path here.
            string sCopy = Path.Combine(Folder, "bin\\MLCloudPrintSpooler.exe");
            File.Copy(Path.Combine(Folder, "MLCloudPrintSpooler.Tests.exe"), sCopy, true);
            try
            {
                Assert.Equal("True|mwo|True|False|False", Start(sCopy, ""));
                // Started under another file name, a bare start opens nothing.
                Assert.Equal("False||False|False|False", Start(""));
            }
            finally
            {
                File.Delete(sCopy);
            }
        }

        [Fact]
        public void TaskTrayLineWithoutRequestIdOrWithZeroIdIsRefused()
        {
            Assert.Equal("False|/ti|False|False|True", Start("/ti 3 Label-A"));
            Assert.Equal("False|/ti|False|False|True", Start("/ti 0 Label-A 7"));
        }
    }
}
