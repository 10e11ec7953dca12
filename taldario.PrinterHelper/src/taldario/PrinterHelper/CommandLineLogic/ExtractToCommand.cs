/*
 * Holds extractTo's values: the required target path and the shared logging options.
 */
using CommandLineParser;

namespace taldario.PrinterHelper.CommandLineLogic
{
    public class ExtractToCommand : ICommandWithLogging, ICommand
    {
        public string Path { get; set; }
        public string LogPath { get; set; }
        public bool Verbose { get; set; }
    }
}
