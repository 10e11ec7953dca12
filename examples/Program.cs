using System;

namespace Examples
{
    /// <summary>
    /// Short examples of the libraries that no program of the project uses:
    /// Examples secure|validate|images|parse arguments...
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "secure": return SecureExample.Run(args[1], args[2]);
                case "validate": return ValidateExample.Run(args[1]);
                case "images": return ImagesExample.Run(args[1], args[2]);
                case "parse": return ParseExample.Run(args[1]);
                default:
                    Console.Error.WriteLine("Examples secure IN.pdf OUT.pdf | validate IN.pdf | images OUT.pdf IMAGE[@OPTION],... | parse IN.pdf");
                    return 2;
            }
        }
    }
}
