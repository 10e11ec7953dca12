/*
 * Tests the printer helper's command-line parser and the CommandRunner that carries out parsed
 * commands against a Spooler kept in the test folder. CommandRunner is given a fixed architecture
 * and an in-memory certificate store, so driver architecture and certificate installs stay under
 * the test's control. The last test starts the built PrinterHelper.exe under mono, points it at a
 * test spooler through an environment variable, and checks exit codes, console output and the log
 * file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using CommandLineParser;
using Microsoft.Win32;
using PrintSpooler;
using taldario.PDFCreator.Setup.Shared.Helper;
using taldario.PrinterHelper.CommandLineLogic;
using taldario.PrinterHelper.Implementation;
using taldario.PrinterHelper.PlainClasses;
using Xunit;

namespace Tests
{
    public class PrinterHelperTests
    {
        private readonly string folder = TestFiles.NewFolder();
        private readonly CommandLineParser.CommandLineParser parser = CommandLineParserFactory.BuildParser();

        /// <summary>
        /// The folder holding the helper assembly, used to find the bundled Drivers folder and
        /// PrinterHelper.exe.
        /// </summary>
        private static readonly string ProgramFolder = Path.GetDirectoryName(typeof(CommandRunner).Assembly.Location);

        /// <summary>
        /// The field is public so a test can switch architecture part-way, as the end of
        /// CommandsChangeTheSpooler does to force a failed install.
        /// </summary>
        private class FixedArchitecture : IArchitectureHelper
        {
            public Architecture Architecture = Architecture.X64;

            public Architecture GetArchitecture() => Architecture;
        }

        /// <summary>
        /// The certificate store in memory, so the tests leave the machine's store alone.
        /// </summary>
        private class MemoryStore : IX509StoreWrapper
        {
            public readonly List<X509Certificate2> Certificates = new List<X509Certificate2>();

            /// <summary>
            /// Thumbprints are compared ignoring case; storeName plays no part because all stores
            /// share one list.
            /// </summary>
            public X509Certificate2 GetCertificate(StoreName storeName, string thumbprint) => Certificates.FirstOrDefault(c => string.Equals(c.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase));
            public bool IsCertificateInstalled(StoreName storeName, string thumbprint) => GetCertificate(storeName, thumbprint) != null;
            public void RemoveCertificate(StoreName storeName, X509Certificate2 certificate) => Certificates.Remove(certificate);
            /// <summary>
            /// Only reads the certificate from the file; it is not added to the list until
            /// InstallCertificate is called.
            /// </summary>
            public X509Certificate2 GetCertificateFromFile(StoreName storeName, string filePath) => new X509Certificate2(filePath);
            public void InstallCertificate(StoreName storeName, X509Certificate2 certificate) => Certificates.Add(certificate);
        }

        [Fact]
        public void ParsesCommandsWithListsDefaultsBoolsAndCase()
        {
            // Commas split a list parameter and empty items are dropped. A dash flag with no value
            // sets a bool to true. Verbose defaults to true and LogPath to null.
            var add = (AddPrinterCommand)parser.Parse(new[] { "addprinter", "/NAME=A,,B", "-SinglePort" });
            Assert.Equal(new[] { "A", "B" }, add.Printernames.ToArray());
            Assert.True(add.SinglePort);
            Assert.True(add.Verbose);
            Assert.Null(add.LogPath);

            // Command and parameter names match ignoring case and "FALSE" reads as false, while
            // "/v=no" still leaves Verbose true.
            add = (AddPrinterCommand)parser.Parse(new[] { "AddPrinter", "/name=A", "/singlePort=FALSE", "/v=no", "/log=sub/log.txt" });
            Assert.False(add.SinglePort);
            Assert.True(add.Verbose);
            Assert.Equal("sub/log.txt", add.LogPath);

            var install = (InstallPrinterCommand)parser.Parse(new[] { "InstallPrinter", "/name=P", "/portApplication=/usr/bin/app", "/v=false" });
            Assert.False(install.Verbose);
            Assert.False(install.Server);
            Assert.Null(install.PpdFile);

            // Under the Turkish culture, lower-casing "I" gives a dotless i, so this checks that
            // name matching does not depend on the current culture; finally restores the culture
            // for the other tests.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try
            {
                Assert.True(((InstallPrinterCommand)parser.Parse(new[] { "InstallPrinter", "/name=P", "/portApplication=/a", "/InstallCertificateSilently" })).InstallCertificateSilently);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ParseErrorsCarryTheHelpText()
        {
            // An unknown command carries the general help, which lists commands such as extractTo.
            var unknown = Assert.Throws<ParseException>(() => parser.Parse(new[] { "Print" }));
            Assert.Equal("The command Print is not known!", unknown.Message);
            Assert.Contains("extractTo", unknown.HelpText);

            // A missing required parameter carries the command's own help.
            var missing = Assert.Throws<ParseException>(() => parser.Parse(new[] { "RenamePrinter", "/name=A" }));
            Assert.Equal("Missing parameters: newName", missing.Message);
            Assert.StartsWith("RenamePrinter: Rename a printer.", missing.HelpText);

            Assert.Equal("Unknown parameters: colour", Assert.Throws<ParseException>(() => parser.Parse(new[] { "listPrinters", "/colour=red" })).Message);
            // A bare argument with no slash or dash is reported as an unknown parameter, and an
            // empty value also fails with help text.
            Assert.Equal("Unknown parameters: stray", Assert.Throws<ParseException>(() => parser.Parse(new[] { "listPrinters", "stray" })).Message);
            Assert.NotNull(Assert.Throws<ParseException>(() => parser.Parse(new[] { "listPrinters", "/log=" })).HelpText);
        }

        [Fact]
        public void NamesAreDefinedOnce()
        {
            // Command names must be unique ignoring case, and so must parameter names within one
            // command.
            var duplicate = Assert.Throws<ParserConfigurationException>(() => parser.AddCommand<ListPrinterCommand>("LISTPRINTERS", cb => cb));
            Assert.Equal("The Command LISTPRINTERS is already defined!", duplicate.Message);
            Assert.Throws<ParserConfigurationException>(() => new CommandLineParser.CommandLineParser().AddCommand<ListPrinterCommand>("x",
                cb => cb.WithParameter<string>("log", pb => pb.WriteTo(c => c.LogPath)).WithParameter<string>("LOG", pb => pb.WriteTo(c => c.LogPath))));
        }

        [Fact]
        public void HelpTextIsWrappedAtTheLineWidth()
        {
            // The parser is built for 40 columns; the second paragraph of RepairPrinter's help is
            // checked together with the general help.
            var narrow = CommandLineParserFactory.BuildParser(40);
            string help = narrow.GetHelpText("RepairPrinter").Split(new[] { "\n\n" }, StringSplitOptions.None)[1] + narrow.GetHelpText();
            Assert.All(help.Split('\n'), line => Assert.True(line.Length <= 40, line));
            // A line breaks at a space when the next word does not fit, long words such as
            // certificate are hyphenated, and continuation lines start with spaces.
            Assert.Contains("installCertificateSilently     Don't \n", help);
            Assert.Contains("certific-\n", help);
            Assert.Contains("\n                               ", help);
            // At 31 columns the description still begins with one letter followed by a hyphen.
            Assert.Contains("installCertificateSilently     D-\n", CommandLineParserFactory.BuildParser(31).GetHelpText("RepairPrinter"));
        }

        [Fact]
        public void CommandsChangeTheSpooler()
        {
            var spooler = new Spooler(Path.Combine(folder, "spooler"));
            var store = new MemoryStore();
            var architecture = new FixedArchitecture();
            // CommandRunner gets the spooler, a CertificateHelper over the memory store, the fixed
            // architecture and the Drivers folder next to the assembly.
            var runner = new CommandRunner(spooler, new CertificateHelper(store), architecture, Path.Combine(ProgramFolder, "Drivers"));
            Func<string[], bool> run = args => runner.Run(parser.Parse(args));
            string ppd = Path.Combine(folder, "custom.ppd");
            // A minimal PPD file, used to check that a custom PPD is added to the driver's files
            // and dropped again later.
            File.WriteAllText(ppd, "*PPD-Adobe: \"4.3\"");

            // One install creates both printers, a single x64 driver that includes the PPD, the
            // port monitor and one certificate, and it writes a port registry entry whose program
            // value is the port application.
            Assert.True(run(new[] { "InstallPrinter", "/name=A,B", "/portApplication=/opt/app", "/ppdFile=" + ppd, "/installCertificateSilently" }));
            SpoolerState state = spooler.Read();
            Assert.Equal(new[] { "A", "B" }, state.Printers.Select(p => p.Name).ToArray());
            Assert.Equal("x64", state.Drivers.Single().Architecture);
            Assert.Contains(ppd, state.Drivers.Single().Files);
            Assert.Equal(CommandRunner.MonitorName, state.Monitors.Single().Name);
            Assert.Single(store.Certificates);
            using (var port = Registry.LocalMachine.OpenSubKey(CommandRunner.PortsKey + CommandRunner.PortName))
                Assert.Equal("/opt/app", port.GetValue(RegistryNames.Program));

            // With singlePort the new printer gets its own port, named after it.
            Assert.True(run(new[] { "AddPrinter", "/name=C", "/singlePort" }));
            Assert.Equal("tdmon-C:", spooler.Read().Printers.Last().Port);
            // Adding "a" fails while A exists, so printer names clash ignoring case.
            Assert.False(run(new[] { "AddPrinter", "/name=a" }));
            Assert.True(run(new[] { "RenamePrinter", "/name=A", "/newName=A2" }));
            // A no longer exists after the rename, so a second rename from A fails.
            Assert.False(run(new[] { "RenamePrinter", "/name=A", "/newName=A3" }));
            // Deleting C also removes its own port; deleting it a second time fails.
            Assert.True(run(new[] { "DeletePrinter", "/name=C" }));
            Assert.DoesNotContain(spooler.Read().Ports, p => p.Name == "tdmon-C:");
            Assert.False(run(new[] { "DeletePrinter", "/name=C" }));
            Assert.True(run(new[] { "listPrinters" }));
            Assert.True(run(new[] { "showPrinterInfo" }));

            // UpdatePrinter keeps the printers, leaves the driver without the custom PPD and
            // points the port at the new application.
            Assert.True(run(new[] { "UpdatePrinter", "/portApplication=/opt/new" }));
            Assert.Equal(new[] { "A2", "B" }, spooler.Read().Printers.Select(p => p.Name).ToArray());
            Assert.DoesNotContain(ppd, spooler.Read().Drivers.Single().Files);
            using (var port = Registry.LocalMachine.OpenSubKey(CommandRunner.PortsKey + CommandRunner.PortName))
                Assert.Equal("/opt/new", port.GetValue(RegistryNames.Program));

            // RepairPrinter leaves only the printer it names.
            Assert.True(run(new[] { "RepairPrinter", "/name=R", "/portApplication=/opt/app" }));
            Assert.Equal("R", spooler.Read().Printers.Single().Name);

            string extracted = Path.Combine(folder, "extracted");
            // extractTo writes the driver files into an architecture subfolder and the certificate
            // beside them.
            Assert.True(run(new[] { "extractTo", "/path=" + extracted }));
            Assert.True(File.Exists(Path.Combine(extracted, "x64", "tdpdf.inf")));
            Assert.True(File.Exists(Path.Combine(extracted, "taldario.cer")));

            // Uninstalling removes every printer, driver, port and monitor.
            Assert.True(run(new[] { "UninstallPrinter" }));
            state = spooler.Read();
            Assert.Empty(state.Printers);
            Assert.Empty(state.Drivers);
            Assert.Empty(state.Ports);
            Assert.Empty(state.Monitors);

            // On Arm64 the install fails and leaves no driver behind.
            architecture.Architecture = Architecture.Arm64;
            Assert.False(run(new[] { "InstallPrinter", "/name=A", "/portApplication=/opt/app" }));
            Assert.Empty(spooler.Read().Drivers);
        }

        [Fact]
        public void TheProgramPrintsHelpRunsCommandsAndLogs()
        {
            // Runs the helper through mono and returns its exit code with stdout and stderr
            // joined; the environment variable points it at the test's spooler folder.
            Func<string, Tuple<int, string>> run = arguments =>
            {
                var start = new ProcessStartInfo("mono", Path.Combine(ProgramFolder, "PrinterHelper.exe") + " " + arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
                start.EnvironmentVariables["TALDARIO_SPOOLER_DIR"] = Path.Combine(folder, "spooler");
                using (var process = Process.Start(start))
                {
                    string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    return Tuple.Create(process.ExitCode, output);
                }
            };
            string log = Path.Combine(folder, "helper.log");

            // With no arguments the helper prints the help and exits with 0.
            Assert.Equal(0, run("").Item1);
            Assert.Contains("showPrinterInfo", run("").Item2);
            var bad = run("AddPrinter /nam=A");
            // Parse errors exit with 2 and print the error; a command that fails, here AddPrinter
            // with nothing installed, exits with 1.
            Assert.Equal(2, bad.Item1);
            Assert.Contains("Unknown parameters: nam", bad.Item2);
            Assert.Equal(1, run("AddPrinter /name=A").Item1);

            // /v=false keeps TRACE lines out of the log file, while the added printer is still
            // logged.
            Assert.Equal(0, run("InstallPrinter /name=Office /portApplication=/opt/app /v=false /log=" + log).Item1);
            var list = run("listPrinters");
            Assert.Equal(0, list.Item1);
            Assert.Contains("INFO: Office", list.Item2);
            Assert.Contains("Printer \"Office\" added", File.ReadAllText(log));
            Assert.DoesNotContain("TRACE", File.ReadAllText(log));
            // Uninstalling returns the test spooler to empty.
            Assert.Equal(0, run("UninstallPrinter").Item1);
        }
    }
}
