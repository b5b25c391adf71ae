using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using Xunit;

namespace MLPrint.Tests
{
    /// <summary>
    /// MLPrint reads its own process command line (Environment.GetCommandLineArgs), so each line is
    /// parsed in a child process that runs MLPrint's CommandLineArgsParser and reports what it set.
    /// </summary>
    public class CommandLineTests
    {
        private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// The probe is compiled once, on first use, and every test reuses it.
        /// </summary>
        private static readonly Lazy<string> Probe = new Lazy<string>(BuildProbe);

        private static string BuildProbe()
        {
            // The probe is written to the test output folder beside MLPrint.exe and MLCommon.dll,
            // so it can load them when run there.
            var output = Path.Combine(Folder, "ParseProbe.exe");
            var parameters = new CompilerParameters { GenerateExecutable = true, OutputAssembly = output };
            parameters.ReferencedAssemblies.Add(Path.Combine(Folder, "MLPrint.exe"));
            parameters.ReferencedAssemblies.Add(Path.Combine(Folder, "MLCommon.dll"));
            // The probe prints ten values joined by "|", in the order listed on Parse.
            var source =
                "class P { static void Main() {" +
                " var p = new TELRIVIA.MLV5.MLPrint.App.CommandLineArgsParser(); string e;" +
                " bool ok = p.Parse(out e);" +
                " System.Console.Write(string.Join(\"|\", ok, p.IsStartupMode, p.IsPrintOut, p.IsPreview," +
                " p.HasExternalFile, p.ExternalFilePath, p.HasInternalData, p.InternalDataName, p.TargetFilePath, p.TaxRate)); } }";
            var result = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            // On failure, the message carries the compiler output.
            Assert.False(result.Errors.HasErrors, string.Join(Environment.NewLine, result.Output.Cast<string>()));
            return output;
        }

        /// <summary>Parses the line and returns ok|startup|print|preview|external|path|internal|name|target|tax.</summary>
        private static string[] Parse(string arguments)
        {
            var mono = Type.GetType("Mono.Runtime") != null;
            // Mono splits the line like a Unix shell, where a backslash escapes the next character.
            if (mono) arguments = arguments.Replace("\\", "\\\\");
            // On Mono the probe runs under the mono runtime, with its quoted path as the first
            // argument. For example, C:\data is passed as C:\\data and arrives as C:\data.
            var info = new ProcessStartInfo(mono ? "mono" : Probe.Value, mono ? "\"" + Probe.Value + "\" " + arguments : arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Folder,
            };
            using (var process = Process.Start(info))
            {
                // All output is read before waiting, so the child cannot block on a full output
                // pipe.
                var text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // A value that was not set arrives as an empty string between separators.
                return text.Split('|');
            }
        }

        [Fact]
        public void PrintLineWithExternalDataPrintsTheLayout()
        {
            var r = Parse("/o /g:C:\\data\\items.csv /z:8 C:\\layouts\\label.mllay");
            // "/z:8" sets the tax rate to "8". The last argument without a switch becomes the
            // target.
            Assert.Equal(new[] { "True", "False", "True", "False", "True", "C:\\data\\items.csv", "False", "", "C:\\layouts\\label.mllay", "8" }, r);
        }

        [Fact]
        public void PreviewLineWithInternalDataPreviewsTheLayout()
        {
            var r = Parse("/p /i:Monday C:\\layouts\\label.mllay");
            Assert.Equal(new[] { "True", "False", "False", "True", "False", "", "True", "Monday", "C:\\layouts\\label.mllay", "" }, r);
        }

        [Fact]
        public void StartupLineOpensNothing()
        {
            var r = Parse("/startup");
            // /startup alone sets only startup mode. There is no target, data or tax rate.
            Assert.Equal(new[] { "True", "True", "False", "False", "False", "", "False", "", "", "" }, r);
        }

        [Fact]
        public void PrintLineWithoutDataIsNotPrinted()
        {
            // No /g or /i: the parser drops /o, so nothing is printed; the layout is only opened.
            var r = Parse("/o C:\\layouts\\label.mllay");
            Assert.Equal(new[] { "True", "False", "False", "False", "False", "", "False", "", "C:\\layouts\\label.mllay", "" }, r);
        }
    }
}
