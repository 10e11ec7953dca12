/*
 * Receives DeletePrinter's values; Printernames holds the list that ListParser built from the
 * comma-separated argument.
 */
using System.Collections.Generic;
using CommandLineParser;

namespace taldario.PrinterHelper.CommandLineLogic
{
    public class DeletePrinterCommand : ICommandWithLogging, ICommand
    {
        public List<string> Printernames { get; set; }
        public string LogPath { get; set; }
        public bool Verbose { get; set; }
    }
}
