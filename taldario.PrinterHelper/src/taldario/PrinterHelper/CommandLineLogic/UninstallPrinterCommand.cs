/*
 * Holds UninstallPrinter's values; the command takes no parameters beyond the logging ones.
 */
using CommandLineParser;

namespace taldario.PrinterHelper.CommandLineLogic
{
    public class UninstallPrinterCommand : ICommandWithLogging, ICommand
    {
        public string LogPath { get; set; }
        public bool Verbose { get; set; }
    }
}
