/*
 * Orders log levels by severity, from Trace at 0 up to Off at 6.
 */
namespace taldario.HotFolder.Settings
{
    public enum LoggingLevel
    {
        Off = 6,
        Fatal = 5,
        Error = 4,
        Warn = 3,
        Info = 2,
        Debug = 1,
        Trace = 0
    }
}
