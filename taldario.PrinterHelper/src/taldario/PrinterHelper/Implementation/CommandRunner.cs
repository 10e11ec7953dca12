/*
 * Run matches each parsed command by its type and hands it to a private routine. Each routine
 * reads the spooler's current printers, ports, drivers and monitors through Spooler.Read, then
 * adds or deletes them, while each port's settings live in a registry key under PortsKey. Install
 * builds up in the order monitor, shared port, driver, certificate, printers. Uninstall removes
 * printers first and the monitor last, and Repair runs the two in turn. Ports made for single
 * printers copy the registry values of the shared port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommandLineParser;
using Microsoft.Win32;
using NLog;
using PrintSpooler;
using taldario.PDFCreator.Setup.Shared.Helper;
using taldario.PrinterHelper.CommandLineLogic;
using taldario.PrinterHelper.PlainClasses;

namespace taldario.PrinterHelper.Implementation
{
    /// <summary>
    /// Carries out the parsed commands on the print spooler: the program's monitor, port, driver
    /// (with its certificate) and printers. Each command returns false after logging an error.
    /// </summary>
    public class CommandRunner
    {
        public const string MonitorName = "taldario Redirector";
        public const string MonitorDll = "tdmon.dll";
        public const string PortName = "tdmon:";
        public const string DriverName = "taldario PDF";
        /// <summary>
        /// A port's settings key is this path plus the port name, so the shared port's key ends in
        /// \Ports\tdmon:.
        /// </summary>
        public const string PortsKey = @"SYSTEM\CurrentControlSet\Control\Print\Monitors\" + MonitorName + @"\Ports\";

        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly Spooler _spooler;
        private readonly ICertificateHelper _certificateHelper;
        private readonly IArchitectureHelper _architectureHelper;
        /// <summary>
        /// Root of the bundled driver files: one subfolder per lower-case architecture name, next
        /// to the certificate file taldario.cer.
        /// </summary>
        private readonly string _driverFolder;

        public CommandRunner(Spooler spooler, ICertificateHelper certificateHelper, IArchitectureHelper architectureHelper, string driverFolder)
        {
            _spooler = spooler;
            _certificateHelper = certificateHelper;
            _architectureHelper = architectureHelper;
            _driverFolder = driverFolder;
        }

        /// <summary>
        /// Returns true when the command's routine finished. Spooler, IO and access errors are
        /// logged and give false; any other exception reaches the caller.
        /// </summary>
        public bool Run(ICommand command)
        {
            try
            {
                switch (command)
                {
                    case AddPrinterCommand c: AddPrinters(c.Printernames, c.SinglePort); break;
                    case DeletePrinterCommand c: c.Printernames.ForEach(DeletePrinter); break;
                    case RenamePrinterCommand c:
                        _spooler.RenamePrinter(c.Printername, c.NewPrintername);
                        _logger.Info("Printer \"{0}\" renamed to \"{1}\".", c.Printername, c.NewPrintername);
                        break;
                    case InstallPrinterCommand c: Install(c); break;
                    // Repair is a full Uninstall followed by Install with the same parameters, so
                    // printers on this driver that the command does not name are gone afterwards.
                    case RepairPrinterCommand c: Uninstall(); Install(c); break;
                    case UninstallPrinterCommand _: Uninstall(); break;
                    case UpdatePrinterCommand c: Update(c); break;
                    case ListPrinterCommand _: ListPrinters(); break;
                    case ShowPrintersInfoCommand _: ShowPrinterInfo(); break;
                    case ExtractToCommand c: ExtractTo(c.Path); break;
                    // An unknown command type raises SpoolerException, so the catch below logs it
                    // and Run returns false.
                    default: throw new SpoolerException(string.Format(CommandLineParser.Messages.UnsupportedCommand, command.GetType().Name));
                }
                return true;
            }
            catch (Exception e) when (e is SpoolerException || e is IOException || e is UnauthorizedAccessException)
            {
                _logger.Error(e.Message);
                return false;
            }
        }

        /// <summary>
        /// With singlePort each printer gets a port of its own, else all share the program's port.
        /// </summary>
        private void AddPrinters(List<string> printernames, bool singlePort)
        {
            // The shared port's registry values are read once and copied into every new
            // single-printer port; when that key is missing, the new ports get no values.
            var portSettings = ReadPortSettings(PortName);
            foreach (var printername in printernames)
            {
                var port = PortName;
                if (singlePort)
                {
                    // For printer "Office" this gives port "tdmon-Office:"; the "tdmon" prefix is
                    // how DeletePrinter later recognises ports to remove.
                    port = "tdmon-" + printername + ":";
                    AddPort(port, portSettings);
                }
                _spooler.AddPrinter(printername, port, DriverName);
                _logger.Info("Printer \"{0}\" added on port \"{1}\".", printername, port);
            }
        }

        private void DeletePrinter(string printername)
        {
            // The printer is looked up, ignoring case, before it is deleted, because its port name
            // is needed afterwards.
            var printer = _spooler.Read().Printers.FirstOrDefault(p => string.Equals(p.Name, printername, StringComparison.OrdinalIgnoreCase));
            _spooler.DeletePrinter(printername);
            // Only single-printer ports are removed; the shared port stays for the other printers.
            if (printer != null && printer.Port != PortName && printer.Port.StartsWith("tdmon"))
                DeletePort(printer.Port);
            _logger.Info("Printer \"{0}\" deleted.", printername);
        }

        private void Install(IInstallingCommand command)
        {
            var state = _spooler.Read();
            // The monitor is added only when missing, and it must exist before AddPort, which
            // attaches ports to it.
            if (!state.Monitors.Any(m => m.Name == MonitorName))
            {
                _spooler.AddMonitor(MonitorName, MonitorDll);
                _logger.Info("Monitor \"{0}\" installed.", MonitorName);
            }
            // Bools go into the registry as 1 or 0; a null PortApplication is written as an empty
            // string by WritePortSettings.
            var portSettings = new Dictionary<string, object>
            {
                { RegistryNames.Description, "taldario PDF port" },
                { RegistryNames.Program, command.PortApplication },
                { RegistryNames.Server, command.Server ? 1 : 0 },
                { RegistryNames.AdditionalParameters, "" },
                { RegistryNames.TempFolderName, "taldario" },
                { RegistryNames.Type, 1 },
                { RegistryNames.NoWindow, 1 },
            };
            // An existing shared port is kept and only has these values overwritten; other values
            // already in its key stay.
            if (!state.Ports.Any(p => p.Name == PortName))
                AddPort(PortName, portSettings);
            else
                WritePortSettings(PortName, portSettings);

            InstallDriver(command.PpdFile, command.PackageAware);
            if (command.InstallCertificateSilently)
                InstallCertificate();
            // Printers come last because they need the driver, and their single ports copy the
            // settings just written to the shared port.
            AddPrinters(command.Printernames, command.SinglePort);
        }

        /// <summary>
        /// The driver for the architecture the machine reports, from the driver files the program
        /// carries, with the given PPD file in place of the default one.
        /// </summary>
        private void InstallDriver(string ppdFile, bool packageAware)
        {
            // For example, Architecture.X64 gives "x64", so the files are taken from the x64
            // subfolder.
            var architecture = _architectureHelper.GetArchitecture().ToString().ToLowerInvariant();
            var folder = Path.Combine(_driverFolder, architecture);
            if (!Directory.Exists(folder))
                throw new SpoolerException($"The driver files for {architecture} are missing ({folder}).");
            var files = Directory.GetFiles(folder).OrderBy(f => f).ToList();
            if (!string.IsNullOrEmpty(ppdFile))
            {
                // Every bundled PPD is dropped and the given one is added at the end; a relative
                // ppdFile is resolved against the current directory.
                files.RemoveAll(f => f.EndsWith(".ppd", StringComparison.OrdinalIgnoreCase));
                files.Add(Path.GetFullPath(ppdFile));
            }
            _spooler.AddDriver(new Driver { Name = DriverName, Architecture = architecture, Files = files, PackageAware = packageAware });
            _logger.Info("Driver \"{0}\" for {1} installed.", DriverName, architecture);
        }

        private void InstallCertificate()
        {
            // Certificates reported by GetOldInstalledPrinterCertificatesThumbprints are removed
            // before the bundled certificate file is installed.
            _certificateHelper.RemoveCertificates(_certificateHelper.GetOldInstalledPrinterCertificatesThumbprints());
            _certificateHelper.InstallCertificateFromFile(Path.Combine(_driverFolder, "taldario.cer"));
        }

        private void Uninstall()
        {
            var state = _spooler.Read();
            // Printers go first since they use the driver and the ports, and each deletion also
            // removes that printer's own port.
            foreach (var printer in state.Printers.Where(p => p.Driver == DriverName))
                DeletePrinter(printer.Name);
            // Driver and monitor are checked against the first read, which the printer deletions
            // do not change.
            if (state.Drivers.Any(d => d.Name == DriverName))
                _spooler.DeleteDriver(DriverName);
            // The spooler is read again because DeletePrinter has already removed single-printer
            // ports that the first state still lists.
            foreach (var port in _spooler.Read().Ports.Where(p => p.Monitor == MonitorName))
                DeletePort(port.Name);
            if (state.Monitors.Any(m => m.Name == MonitorName))
                _spooler.DeleteMonitor(MonitorName);
            _logger.Info("Printers, driver, ports and monitor of taldario uninstalled.");
        }

        private void Update(UpdatePrinterCommand command)
        {
            // The driver is reinstalled with the bundled PPD file and not package-aware.
            InstallDriver(null, false);
            foreach (var port in _spooler.Read().Ports.Where(p => p.Monitor == MonitorName))
            {
                // Only the Server flag, plus Program when given, is written into each port of the
                // monitor; all other port values stay as they are.
                var settings = new Dictionary<string, object> { { RegistryNames.Server, command.Server ? 1 : 0 } };
                if (!string.IsNullOrEmpty(command.PortApplication))
                    settings[RegistryNames.Program] = command.PortApplication;
                WritePortSettings(port.Name, settings);
            }
            if (command.InstallCertificateSilently)
                InstallCertificate();
        }

        private void ListPrinters()
        {
            foreach (var printer in _spooler.Read().Printers)
                _logger.Info(printer.Name);
        }

        private void ShowPrinterInfo()
        {
            var state = _spooler.Read();
            foreach (var printer in state.Printers)
                _logger.Info("Printer: {0} (port {1}, driver {2})", printer.Name, printer.Port, printer.Driver);
            foreach (var driver in state.Drivers)
                _logger.Info("Driver: {0} ({1}): {2}", driver.Name, driver.Architecture, string.Join(", ", driver.Files.Select(Path.GetFileName)));
            foreach (var monitor in state.Monitors)
                _logger.Info("Monitor: {0} ({1})", monitor.Name, monitor.Dll);
        }

        private void ExtractTo(string path)
        {
            foreach (var file in Directory.GetFiles(_driverFolder, "*", SearchOption.AllDirectories))
            {
                // The path below the driver folder is kept: C:\App\Drivers\x64\a.dll, with
                // C:\App\Drivers as driver folder, becomes path\x64\a.dll. Existing files are
                // overwritten.
                var target = Path.Combine(path, file.Substring(_driverFolder.Length).TrimStart(Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
            _logger.Info("Driver files extracted to \"{0}\".", path);
        }

        private void AddPort(string port, Dictionary<string, object> settings)
        {
            // The spooler creates the port before its registry values are written.
            _spooler.AddPort(port, MonitorName);
            WritePortSettings(port, settings);
            _logger.Info("Port \"{0}\" added.", port);
        }

        private void DeletePort(string port)
        {
            _spooler.DeletePort(port);
            // The port's settings key goes with it; false means no exception is thrown when the
            // key does not exist.
            Registry.LocalMachine.DeleteSubKeyTree(PortsKey + port, false);
        }

        private static void WritePortSettings(string port, Dictionary<string, object> settings)
        {
            // CreateSubKey opens the key or creates it. Int values are stored as DWORDs and null
            // values as empty strings, since RegistryKey.SetValue does not accept null.
            using (var key = Registry.LocalMachine.CreateSubKey(PortsKey + port))
                foreach (var setting in settings)
                    key.SetValue(setting.Key, setting.Value ?? "");
        }

        private static Dictionary<string, object> ReadPortSettings(string port)
        {
            // Returns every value of the port's key by name, or an empty dictionary when the port
            // has no key.
            using (var key = Registry.LocalMachine.OpenSubKey(PortsKey + port))
                return key == null ? new Dictionary<string, object>() : key.GetValueNames().ToDictionary(n => n, n => key.GetValue(n));
        }
    }
}
