using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Threading;
using Microsoft.CSharp;
using Xunit;

namespace MLStartup.Tests
{
    public class StartupTests
    {
        [Fact]
        public void StartsMLPrintBesideItWithStartupArgument()
        {
            // The folder is left in place after the test.
            var folder = Path.Combine(Path.GetTempPath(), "MLStartup.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var record = Path.Combine(folder, "args.txt");

            // An MLPrint.exe that records the arguments it was started with.
            var parameters = new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(folder, "MLPrint.exe") };
            // The arguments are written aside and then moved in place, so the record never appears half written.
            var source = "class P { static void Main(string[] a) { System.IO.File.WriteAllText(@\"" + record + ".tmp\", string.Join(\" \", a)); System.IO.File.Move(@\"" + record + ".tmp\", @\"" + record + "\"); } }";
            var result = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            Assert.False(result.Errors.HasErrors);

            var startup = Path.Combine(folder, "MLStartup.exe");
            // MLStartup is copied into the folder so that the MLPrint.exe beside it is the
            // recording stub.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MLStartup.exe"), startup);
            // MLStartup runs in this process, but MLPrint runs as its own process, so the record
            // is polled for.
            AppDomain.CurrentDomain.ExecuteAssembly(startup);

            // The test waits up to 300 × 100 ms = 30 s before the read fails.
            for (var i = 0; i < 300 && !File.Exists(record); i++) Thread.Sleep(100);
            Assert.Equal("/startup", File.ReadAllText(record));
        }
    }
}
