using System.Collections.Generic;
using CommandLineParser;

namespace taldario.PrinterHelper.CommandLineLogic
{
    /// <summary>
    /// Every command takes "v" (Verbose) and "log" (LogPath).
    /// </summary>
    public interface ICommandWithLogging : ICommand
    {
        string LogPath { get; set; }
        bool Verbose { get; set; }
    }

    /// <summary>
    /// The parameters of the commands that install the printer driver.
    /// </summary>
    public interface IInstallingCommand : ICommand
    {
        List<string> Printernames { get; set; }
        bool SinglePort { get; set; }
        string PortApplication { get; set; }
        string PpdFile { get; set; }
        bool PackageAware { get; set; }
        bool Server { get; set; }
        bool InstallCertificateSilently { get; set; }
    }

    /// <summary>
    /// Filled by the AddPrinter command; Printernames comes from the comma-separated "name" value.
    /// </summary>
    public class AddPrinterCommand : ICommandWithLogging, ICommand
    {
        public List<string> Printernames { get; set; }
        public bool SinglePort { get; set; }
        public string LogPath { get; set; }
        public bool Verbose { get; set; }
    }
}
