/*
 * Receives RenamePrinter's current and new names as single strings, plus the logging options.
 */
using CommandLineParser;

namespace taldario.PrinterHelper.CommandLineLogic
{
    public class RenamePrinterCommand: ICommandWithLogging, ICommand
    {
        public string Printername { get; set; }
        public string NewPrintername { get; set; }
        public string LogPath { get; set; }
        public bool Verbose { get; set; }
    }
}
