/*
 * Console entry point. Initialize hooks unhandled exceptions, sets the cultures, loads string
 * resources, loads maintenance settings and initialises the application manager on a worker task.
 * Run then parses the arguments, checks source and destination, and converts. Normal messages go
 * to standard output and problems to standard error. Exceptions escaping either step are passed to
 * HandleException and their message is printed.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.XmlBinaryConvert.App;
using StringResource = TELRIVIA.MLV5.XmlBinaryConvert.App.StringResource;

namespace TELRIVIA.MLV5.XmlBinaryConvert
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                if (Initialize() == false)
                {
                    return;
                }

                Run();
            }
            catch (Exception ex)
            {
                Manager.App.HandleException(ex, false);
                Console.Error.WriteLine(ex.Message);
            }
        }

        private static bool Initialize()
        {
            // Registered first so that failures during the rest of start-up also reach
            // HandleException.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            CultureInfo oCurrentCulture = LibCulture.GetMLDefaultCulture();
            CultureInfo oCurrentUICulture = new CultureInfo("ja");

            Thread.CurrentThread.CurrentCulture = oCurrentCulture;
            Thread.CurrentThread.CurrentUICulture = oCurrentUICulture;

            // Must come before any StringResource property is read, including the error messages
            // below.
            StringResourceManager.Load();

            string sError;
            if (!Manager.App.InitMaintenanceSettings(out sError))
            {
                Console.Error.WriteLine(GetInitilizeApplicationErrorMessage(sError));
                return false;
            }

            Task oAppTask = null;
            bool bAppResult = false;
            string sAppError = string.Empty;

            // The task body sets both cultures again so that Initialize runs with them on
            // whichever pool thread executes it.
            oAppTask = Task.Factory.StartNew(() =>
            {
                Thread.CurrentThread.CurrentCulture = oCurrentCulture;
                Thread.CurrentThread.CurrentUICulture = oCurrentUICulture;
                bAppResult = Manager.App.Initialize(out sAppError);
            });

            // The results are read only after WaitAll. An exception inside the task surfaces here
            // as an AggregateException and is caught in Main.
            Task.WaitAll(oAppTask);

            if (!bAppResult)
            {
                Console.Error.WriteLine(GetInitilizeApplicationErrorMessage(sAppError));
                return false;
            }

            return true;
        }

        private static string GetInitilizeApplicationErrorMessage(string error)
        {
            return string.Format(StringResource.Error.InitializeApplication, error);
        }

        private static void Run()
        {
            CommandLineArgsParser parser = new CommandLineArgsParser();

            // Help output replaces everything else, including the start and end banners.
            if (parser.Help)
            {
                Console.WriteLine(StringResource.Help.Message);
                return;
            }
            Console.WriteLine(StartApplicationString());

            if (parser.Convertible == false)
            {
                // Reports every missing item at once rather than only the first.
                Console.Error.WriteLine(ErrorCommandLineArgsString(parser));
            }
            else
            {
                XmlBinaryConverter converter = new XmlBinaryConverter(parser.FileType, parser.Path, parser.Mode, parser.Overwritable);

                // The checks run in this order, so for XML2Bin on an existing "list.bin" without
                // "/O", ExistFile is reported before SameFile. With "/O", SameFile is reported.
                if (converter.ExistSource == false)
                {
                    Console.Error.WriteLine(StringResource.Warning.NotingFile);
                }
                else if (converter.Overwritable == false)
                {
                    Console.WriteLine(StringResource.Information.ExistFile);
                }
                else if (converter.SameDestination == true)
                {
                    Console.WriteLine(StringResource.Information.SameFile);
                }
                else
                {
                    Console.WriteLine(StringResource.Information.StartConvert, parser.FileType, parser.Path, parser.Mode, parser.Overwritable);

                    try
                    {
                        object oldObj = converter.Load();
                        // Must sit between Load and Save; only printer lists are affected.
                        converter.ChangeExtension(oldObj);
                        converter.Save(oldObj);
                        Console.WriteLine(StringResource.Information.CompletedConvert);
                    }
                    catch(Exception ex)
                    {
                        Manager.App.HandleException(ex, false);
                        // A failed conversion is reported here, and the end banner below is still
                        // printed.
                        Console.Error.WriteLine(StringResource.Warning.Convert, ex.Message);
                    }
                }
            }

            Console.WriteLine(EndApplicationString());
        }

        private static string StartApplicationString()
        {
            // Reads the file version from the executing assembly's file on disk.
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            return string.Format(StringResource.Information.StartApplication, Manager.App.Name, info.FileVersion, System.DateTime.Now.ToString());
        }

        private static string EndApplicationString()
        {
            return string.Format(StringResource.Information.EndApplication, System.DateTime.Now.ToString());
        }

        private static string ErrorCommandLineArgsString(CommandLineArgsParser parser)
        {
            // With mode and path both missing, the result is ArgMode + "/" + ArgPath inserted into
            // the CommandLineArgs message.
            string error = string.Empty;

            if (parser.FileType == EnumConvertFileType.Unknown)
            {
                error += StringResource.Error.ArgFileType;
            }
            if (parser.Mode == EnumConvertMode.Unknown)
            {
                if (error != string.Empty)
                {
                    error += "/";
                }
                error += StringResource.Error.ArgMode;
            }
            if (parser.Path == string.Empty)
            {
                if (error != string.Empty)
                {
                    error += "/";
                }
                error += StringResource.Error.ArgPath;
            }

            return string.Format(StringResource.Error.CommandLineArgs, error);
        }

        private static void Pause()
        {
            System.Console.WriteLine("");
            System.Console.WriteLine("続行するには何かキーを押してください．．．"); //Press any key to continue...
            System.Console.ReadKey();
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // A thrown object that is not an Exception becomes null here and is passed on as null.
            Exception ex = e.ExceptionObject as Exception;
            Manager.App.HandleException(ex, false);
        }
    }
}
