// Stand-in for the Windows print spooler (the printers, drivers, ports and print monitors that
// PrinterHelper installs). It keeps them in one state file, Spooler.xml, in the folder that the
// environment variable TALDARIO_SPOOLER_DIR names (by default the common application data folder,
// taldario/PrintSpooler), so that separate runs see each other's changes. It prints nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace PrintSpooler
{
    public class Printer
    {
        public string Name;
        public string Port;
        public string Driver;
    }

    public class Driver
    {
        public string Name;
        public string Architecture;
        public List<string> Files = new List<string>();
        public bool PackageAware;
    }

    public class Port
    {
        public string Name;
        public string Monitor;
    }

    public class Monitor
    {
        public string Name;
        public string Dll;
    }

    /// <summary>
    /// A refused spooler call: an unknown name, a name in use, or a missing driver, port or monitor.
    /// </summary>
    public class SpoolerException : Exception
    {
        public SpoolerException(string message) : base(message)
        {
        }
    }

    public class SpoolerState
    {
        public List<Printer> Printers = new List<Printer>();
        public List<Driver> Drivers = new List<Driver>();
        public List<Port> Ports = new List<Port>();
        public List<Monitor> Monitors = new List<Monitor>();
    }

    /// <summary>
    /// Each call reads the state file, changes it and writes it back.
    /// </summary>
    public class Spooler
    {
        private readonly string _stateFile;

        public Spooler() : this(Environment.GetEnvironmentVariable("TALDARIO_SPOOLER_DIR")
                                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "taldario", "PrintSpooler"))
        {
        }

        public Spooler(string stateDirectory)
        {
            Directory.CreateDirectory(stateDirectory);
            _stateFile = Path.Combine(stateDirectory, "Spooler.xml");
        }

        public SpoolerState Read()
        {
            if (!File.Exists(_stateFile))
                return new SpoolerState();
            using (var stream = File.OpenRead(_stateFile))
                return (SpoolerState)new XmlSerializer(typeof(SpoolerState)).Deserialize(stream);
        }

        private void Change(Action<SpoolerState> change)
        {
            var state = Read();
            change(state);
            using (var stream = File.Create(_stateFile))
                new XmlSerializer(typeof(SpoolerState)).Serialize(stream, state);
        }

        /// <summary>
        /// Only the DLL name is stored here; the Windows spooler loads a new monitor's DLL from the
        /// system folder, so a missing DLL fails there but not in this stub.
        /// </summary>
        public void AddMonitor(string name, string dll)
        {
            Change(s =>
            {
                if (s.Monitors.Any(m => Same(m.Name, name)))
                    throw new SpoolerException($"The monitor \"{name}\" is already installed.");
                s.Monitors.Add(new Monitor { Name = name, Dll = dll });
            });
        }

        public void DeleteMonitor(string name)
        {
            Change(s =>
            {
                if (s.Ports.Any(p => Same(p.Monitor, name)))
                    throw new SpoolerException($"The monitor \"{name}\" still has ports.");
                if (s.Monitors.RemoveAll(m => Same(m.Name, name)) == 0)
                    throw new SpoolerException($"The monitor \"{name}\" is not installed.");
            });
        }

        public void AddPort(string name, string monitor)
        {
            Change(s =>
            {
                if (!s.Monitors.Any(m => Same(m.Name, monitor)))
                    throw new SpoolerException($"The monitor \"{monitor}\" is not installed.");
                if (s.Ports.Any(p => Same(p.Name, name)))
                    throw new SpoolerException($"The port \"{name}\" already exists.");
                s.Ports.Add(new Port { Name = name, Monitor = monitor });
            });
        }

        public void DeletePort(string name)
        {
            Change(s =>
            {
                if (s.Printers.Any(p => Same(p.Port, name)))
                    throw new SpoolerException($"The port \"{name}\" is in use.");
                if (s.Ports.RemoveAll(p => Same(p.Name, name)) == 0)
                    throw new SpoolerException($"The port \"{name}\" does not exist.");
            });
        }

        /// <summary>
        /// Adds the driver, or replaces the one of the same name and architecture.
        /// </summary>
        public void AddDriver(Driver driver)
        {
            Change(s =>
            {
                foreach (string file in driver.Files.Where(f => !File.Exists(f)))
                    throw new SpoolerException($"The driver file \"{file}\" does not exist.");
                s.Drivers.RemoveAll(d => Same(d.Name, driver.Name) && d.Architecture == driver.Architecture);
                s.Drivers.Add(driver);
            });
        }

        /// <summary>
        /// This removes the driver of that name for every architecture at once; the Windows call
        /// takes an environment and deletes the driver for that one only.
        /// </summary>
        public void DeleteDriver(string name)
        {
            Change(s =>
            {
                if (s.Printers.Any(p => Same(p.Driver, name)))
                    throw new SpoolerException($"The driver \"{name}\" is in use.");
                if (s.Drivers.RemoveAll(d => Same(d.Name, name)) == 0)
                    throw new SpoolerException($"The driver \"{name}\" is not installed.");
            });
        }

        /// <summary>
        /// Only blank names are refused here; Windows also rejects printer names that contain a
        /// comma or a backslash.
        /// </summary>
        public void AddPrinter(string name, string port, string driver)
        {
            Change(s =>
            {
                if (string.IsNullOrWhiteSpace(name) || s.Printers.Any(p => Same(p.Name, name)))
                    throw new SpoolerException($"The printer name \"{name}\" is in use or not valid.");
                if (!s.Drivers.Any(d => Same(d.Name, driver)))
                    throw new SpoolerException($"The driver \"{driver}\" is not installed.");
                if (!s.Ports.Any(p => Same(p.Name, port)))
                    throw new SpoolerException($"The port \"{port}\" does not exist.");
                s.Printers.Add(new Printer { Name = name, Port = port, Driver = driver });
            });
        }

        public void DeletePrinter(string name)
        {
            Change(s =>
            {
                if (s.Printers.RemoveAll(p => Same(p.Name, name)) == 0)
                    throw new SpoolerException($"The printer \"{name}\" does not exist.");
            });
        }

        public void RenamePrinter(string name, string newName)
        {
            Change(s =>
            {
                var printer = s.Printers.FirstOrDefault(p => Same(p.Name, name))
                              ?? throw new SpoolerException($"The printer \"{name}\" does not exist.");
                if (string.IsNullOrWhiteSpace(newName) || s.Printers.Any(p => Same(p.Name, newName)))
                    throw new SpoolerException($"The printer name \"{newName}\" is in use or not valid.");
                printer.Name = newName;
            });
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
