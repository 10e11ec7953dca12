/*
 * Receives UpdatePrinter's options; it does not implement IInstallingCommand, so
 * WithInstallParameters cannot be applied to its builder.
 */
using CommandLineParser;

namespace taldario.PrinterHelper.CommandLineLogic
{
    public class UpdatePrinterCommand : ICommandWithLogging, ICommand
    {
        public string PortApplication { get; set; }
        public bool Server { get; set; }
        public bool InstallCertificateSilently { get; set; }
        public string LogPath { get; set; }
        public bool Verbose { get; set; }
    }
}
