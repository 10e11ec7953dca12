/*
 * Receives InstallPrinter's values. Its properties are the targets of the WriteTo selectors in
 * InstallCommandSpecification and WithInstallParameters, so renaming a property here means
 * changing the matching selector as well.
 */
using System.Collections.Generic;
using CommandLineParser;

namespace taldario.PrinterHelper.CommandLineLogic
{
    public class InstallPrinterCommand : IInstallingCommand, ICommandWithLogging, ICommand
    {
        public List<string> Printernames { get; set; }
        public bool SinglePort { get; set; }
        public string PortApplication { get; set; }
        public string PpdFile { get; set; }
        public bool PackageAware { get; set; }
        public bool Server { get; set; }
        public bool InstallCertificateSilently { get; set; }
        public string LogPath { get; set; }
        public bool Verbose { get; set; }
    }
}
