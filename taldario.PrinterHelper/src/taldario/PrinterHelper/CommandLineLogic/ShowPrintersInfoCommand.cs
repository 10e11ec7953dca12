/*
 * Holds showPrinterInfo's values, which are only the shared logging options.
 */
using CommandLineParser;

namespace taldario.PrinterHelper.CommandLineLogic
{
    public class ShowPrintersInfoCommand : ICommandWithLogging, ICommand
    {
        public string LogPath { get; set; }
        public bool Verbose { get; set; }
    }
}
