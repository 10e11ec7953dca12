using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace taldario.PDFCreator.Setup.Shared.Helper
{
    public class ArchitectureHelper : IArchitectureHelper
    {
        //https://learn.microsoft.com/en-us/windows/win32/sysinfo/image-file-machine-constants
        private enum ProcessorType : ushort
        {
            /// <summary>
            /// Intel 386 or later processors and compatible processors.
            /// </summary>
            I386 = 0x014c,

            /// <summary>
            /// x64
            /// </summary>
            AMD64 = 0x8664,

            /// <summary>
            /// ARM (ARM, Thumb, and Thumb-2, little endian).
            /// </summary>
            ARMNT = 0x01c4,

            /// <summary>
            /// ARM64 (little endian).
            /// </summary>
            ARM64 = 0xaa64,
        }

        //https://learn.microsoft.com/en-us/windows/win32/api/wow64apiset/nf-wow64apiset-iswow64process2#return-value
        /// <summary>
        /// Gets the machine type of the host system (the system running the process if it is not running under WOW64).
        /// If the process is running under WOW64, the function gets the type of the underlying native machine.
        /// </summary>
        /// <param name="process">A handle to the process.</param>
        /// <param name="processMachine">A pointer to a value that receives the machine type of the specified process.</param>
        /// <param name="nativeMachine">A pointer to a value that receives the machine type of the host system.</param>
        /// <returns>Returns TRUE if the function succeeds. Otherwise, it returns FALSE and the GetLastError function returns the error code.</returns>
        [DllImport("kernel32.dll", EntryPoint = "IsWow64Process2", SetLastError = true)]
        private static extern bool IsWow64Process2(IntPtr process,
            out ushort processMachine,
            out ushort nativeMachine);

        //https://stackoverflow.com/questions/336633/how-to-detect-windows-64-bit-platform-with-net/4748761#4748761
        //https://stackoverflow.com/a/4749316
        public System.Runtime.InteropServices.Architecture GetArchitecture()
        {
            // The native machine code maps to the runtime's Architecture enum; any value not
            // listed, including 0 and the fallback 1 from GetNativeMachine, is reported as X64.
            return GetNativeMachine() switch
            {
                (ushort)ProcessorType.ARMNT => System.Runtime.InteropServices.Architecture.Arm,
                (ushort)ProcessorType.ARM64 => System.Runtime.InteropServices.Architecture.Arm64,
                (ushort)ProcessorType.I386 => System.Runtime.InteropServices.Architecture.X86,
                _ => System.Runtime.InteropServices.Architecture.X64, // AMD64
            };
        }

        private ushort GetNativeMachine()
        {
            // The handle belongs to this process object and is only used for the duration of the
            // call; the object is disposed after it.
            var currentProcess = Process.GetCurrentProcess();
            var handle = currentProcess.Handle;
            try
            {
                // The return value of IsWow64Process2 is ignored, so a failed call leaves
                // processor at its default of 0, which GetArchitecture treats as X64. Only the
                // native machine is read, so a 32-bit process on 64-bit Windows still reports the
                // host architecture.
                IsWow64Process2(handle, out _, out var processor);
                return processor;
            }
            catch
            {
                // Reached when the call throws, for example when the entry point is missing on
                // older Windows; 1 matches no ProcessorType, so the result falls through to X64.
                return 1;
            }
            finally
            {
                currentProcess.Dispose();
            }
        }
    }
}
