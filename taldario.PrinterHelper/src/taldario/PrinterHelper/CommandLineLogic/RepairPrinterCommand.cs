/*
 * Has the same properties as InstallPrinterCommand because RepairPrinter is built from the same
 * specification; a member added to IInstallingCommand must be implemented in both classes.
 */
using System.Collections.Generic;
using CommandLineParser;

namespace taldario.PrinterHelper.CommandLineLogic
{
    public class RepairPrinterCommand : IInstallingCommand, ICommandWithLogging, ICommand
    {
        public List<string> Printernames { get; set; }
        public bool SinglePort { get; set; }
        public string PortApplication { get; set; }
        public string PpdFile { get; set; }
        public bool PackageAware { get; set; }
        public bool Server { get; set; }
        public string LogPath { get; set; }
        public bool Verbose { get; set; }
        public bool InstallCertificateSilently { get; set; }
    }
}
