/*
 * Holds listPrinters' values, which are only the shared logging options.
 */
using CommandLineParser;

namespace taldario.PrinterHelper.CommandLineLogic
{
    public class ListPrinterCommand : ICommandWithLogging, ICommand
    {
        public string LogPath { get; set; }
        public bool Verbose { get; set; }
    }
}
