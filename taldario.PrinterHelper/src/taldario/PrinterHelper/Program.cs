using System;
using System.IO;
using CommandLineParser;
using NLog;
using NLog.Config;
using NLog.Targets;
using PrintSpooler;
using taldario.PDFCreator.Setup.Shared.Helper;
using taldario.PrinterHelper.CommandLineLogic;
using taldario.PrinterHelper.Implementation;
using taldario.PrinterHelper.PlainClasses;

namespace taldario.PrinterHelper
{
    internal static class Program
    {
        /// <summary>
        /// PrinterHelper Command /parameter=value /flag ...; with no arguments it prints the
        /// commands. Exit codes: 0 done, 1 the command failed, 2 the arguments were not understood.
        /// </summary>
        private static int Main(string[] args)
        {
            var parser = CommandLineParserFactory.BuildParser();
            if (args.Length == 0)
            {
                Console.WriteLine(parser.GetHelpText());
                return 0;
            }

            ICommand command;
            try
            {
                command = parser.Parse(args);
            }
            catch (ParseException e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine();
                Console.Error.WriteLine(e.HelpText);
                return 2;
            }

            SetUpLogging((ICommandWithLogging)command);
            LogManager.GetCurrentClassLogger().Debug("Command {0} parsed.", command.GetType().Name);
            var runner = new CommandRunner(new Spooler(), new CertificateHelper(new X509StoreWrapper()), new ArchitectureHelper(),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Drivers"));
            var result = runner.Run(command) ? 0 : 1;
            LogManager.Shutdown();
            return result;
        }

        /// <summary>
        /// Logs to the console, and to the file given with "log"; "v" (on by default) shows every
        /// level, else from Info up.
        /// </summary>
        private static void SetUpLogging(ICommandWithLogging command)
        {
            var config = new LoggingConfiguration();
            var minLevel = command.Verbose ? LogLevel.Trace : LogLevel.Info;
            config.AddRule(minLevel, LogLevel.Fatal, new ConsoleTarget("console") { Layout = "${level:uppercase=true}: ${message}" });
            if (!string.IsNullOrEmpty(command.LogPath))
                config.AddRule(minLevel, LogLevel.Fatal, new FileTarget("file") { FileName = Path.GetFullPath(command.LogPath), Layout = "${longdate} ${level:uppercase=true} ${logger}: ${message}" });
            LogManager.Configuration = config;
        }
    }
}
