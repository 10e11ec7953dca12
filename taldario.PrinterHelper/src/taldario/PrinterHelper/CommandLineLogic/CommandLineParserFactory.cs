/*
 * Builds the command-line parser by registering each command name with a class that receives the
 * parsed values, plus a fluent specification of that command's parameters. Each specification
 * lambda takes a command builder, adds a description and parameters, and returns the builder. The
 * WriteTo selectors name the property on the command class that each value belongs to. Two
 * extension methods supply shared parameter groups: WithLoggingParameters adds "v" and "log", and
 * WithInstallParameters adds the install options that InstallPrinter and RepairPrinter get through
 * InstallCommandSpecification. ListParser and PathParser turn raw strings into values, and each
 * BuildParser call returns a new parser with no state shared between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommandLineParser;

namespace taldario.PrinterHelper.CommandLineLogic
{
    public static class CommandLineParserFactory
    {
        /// <summary>
        /// lineWidth is stored on the parser unchanged and nothing here checks its range; callers
        /// that omit it get 80.
        /// </summary>
        public static CommandLineParser.CommandLineParser BuildParser(int lineWidth = 80)
        {
            var parser = new CommandLineParser.CommandLineParser
            {
                LineWidth = lineWidth
            };

            // "name" goes through ListParser, so a value such as "a,b" becomes the two-item list
            // ["a","b"] in Printernames.
            parser.AddCommand<AddPrinterCommand>("AddPrinter", cb =>
            {
                return cb
                    .WithDescription("Add one or more printers.")
                    .WithParameter<List<string>>("name", pb => pb
                        .WithDescription("The names of the printers to add. Give as comma-seperated list of strings.")
                        .WithValueParser(ListParser)
                        .WriteTo(c => c.Printernames)
                        .IsRequired()
                    ).WithParameter<bool>("singlePort", pb => pb
                        .WithDescription("Whether the printer is assigned to its own port.")
                        .WriteTo(c => c.SinglePort)
                        .IsOptional()
                    ).WithLoggingParameters();
            });

            parser.AddCommand<DeletePrinterCommand>("DeletePrinter", cb =>
            {
                return cb
                    .WithDescription("Remove one or more printers.")
                    .WithParameter<List<string>>("name", pb => pb
                        .WithDescription("The names of the printers to remove. Give as comma-seperated list of strings.")
                        .WithValueParser(ListParser)
                        .WriteTo(c => c.Printernames)
                        .IsRequired()
                    ).WithLoggingParameters();
            });

            // Unlike AddPrinter and DeletePrinter, both names here are plain strings with no value
            // parser, so a comma inside a name stays part of that single name.
            parser.AddCommand<RenamePrinterCommand>("RenamePrinter", cb =>
            {
                return cb
                    .WithDescription("Rename a printer.")
                    .WithParameter<string>("name", pb => pb
                        .WithDescription("The current name of the printer to rename.")
                        .WriteTo(c => c.Printername)
                        .IsRequired()
                    ).WithParameter<string>("newName", pb => pb
                        .WithDescription("The new name of the printer.")
                        .WriteTo(c => c.NewPrintername)
                        .IsRequired()
                    ).WithLoggingParameters();
            });

            // InstallPrinter and RepairPrinter share one specification and differ only in their
            // description, so a parameter added in InstallCommandSpecification or
            // WithInstallParameters appears on both commands.
            parser.AddCommand<InstallPrinterCommand>("InstallPrinter", x =>
            {
                return InstallCommandSpecification(x, "Installs printer drivers and adds one or more printers.");
            });

            parser.AddCommand<RepairPrinterCommand>("RepairPrinter", x =>
            {
                return
                    InstallCommandSpecification(x,
                        "Tries to repair the printer driver by uninstalling and reinstalling all components and adding the specified printers.");
            });

            parser.AddCommand<UninstallPrinterCommand>("UninstallPrinter", cb =>
            {
                return cb
                    .WithDescription("Uninstalls all printers and drivers.")
                    .WithLoggingParameters();
            });

            // UpdatePrinter declares its own subset of the install options instead of calling
            // WithInstallParameters; here portApplication is optional, whereas
            // WithInstallParameters marks it required.
            parser.AddCommand<UpdatePrinterCommand>("UpdatePrinter", cb =>
            {
                return cb
                    .WithDescription("Update the PDFCreator drivers.")
                    .WithParameter<bool>("server", pb => pb.WithDescription("Is a server install.").WriteTo(x => x.Server).IsOptional())
                    .WithParameter<string>("portApplication", pb => pb.WithDescription("The port application to use.").WriteTo(x => x.PortApplication)
                        .IsOptional())
                    .WithParameter<bool>("installCertificateSilently", pb => pb
                        .WithDescription("Don't show an install certificate dialog asking to trust taldario.")
                        .WriteTo(x => x.InstallCertificateSilently)
                        .IsOptional())
                    .WithLoggingParameters();
            });

            parser.AddCommand<ShowPrintersInfoCommand>("showPrinterInfo", cb =>
            {
                return cb
                    .WithDescription("Show a list of all printers, drivers and monitors.")
                    .WithLoggingParameters();
            });

            parser.AddCommand<ListPrinterCommand>("listPrinters", cb =>
            {
                return cb
                    .WithDescription("Shows a list of all printers.")
                    .WithLoggingParameters();
            });

            parser.AddCommand<ExtractToCommand>("extractTo", cb =>
            {
                return cb
                    .WithDescription("Extracts the PDFCreator printer drivers.")
                    .WithParameter<string>("path", pb => pb
                        .WithDescription("Where to extract to.")
                        .WriteTo(c => c.Path)
                        .IsRequired()
                    ).WithLoggingParameters();
            });

            return parser;
        }

        /// <summary>
        /// The constraint on T lets one builder chain call both WithLoggingParameters and
        /// WithInstallParameters; the parameters are added in the order name, v, log, then the
        /// install options.
        /// </summary>
        private static ICommandBuilder<T> InstallCommandSpecification<T>(ICommandBuilder<T> cb, string description)
            where T : IInstallingCommand, ICommandWithLogging
        {
            return cb.WithDescription(description).WithParameter<List<string>>("name", pb => pb
                .WithDescription("The names of the printers. Give as comma-seperated list of strings.")
                .WithValueParser(ListParser)
                .WriteTo(c => c.Printernames)
                .IsRequired()
            ).WithLoggingParameters().WithInstallParameters();
        }

        /// <summary>
        /// Splits on commas and drops empty pieces without trimming: "a,,b," gives ["a","b"], "a,
        /// b" gives ["a"," b"], an empty string gives an empty list, and duplicates are kept. A
        /// null argument throws NullReferenceException from Split.
        /// </summary>
        private static List<string> ListParser(string arg)
        {
            return arg.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Public extension, so any command type implementing IInstallingCommand can reuse it;
        /// ppdFile passes through PathParser, and portApplication is the only required option in
        /// this group.
        /// </summary>
        public static ICommandBuilder<T> WithInstallParameters<T>(this ICommandBuilder<T> cb)
            where T : IInstallingCommand, ICommand
        {
            return cb
                .WithParameter<bool>("singlePort", pb => pb
                    .WithDescription("Whether the printer is assigned to its own port.")
                    .WriteTo(x => x.SinglePort)
                    .IsOptional()
                ).WithParameter<string>("portApplication", pb => pb
                    .WithDescription("The port application to use.")
                    .WriteTo(x => x.PortApplication)
                    .IsRequired()
                ).WithParameter<string>("ppdFile", pb => pb
                    .WithDescription("The ppd file to use.")
                    .WithValueParser(PathParser)
                    .WriteTo(x => x.PpdFile)
                    .IsOptional()
                ).WithParameter<bool>("packageAware", pb => pb
                    .WithDescription("Is package aware.")
                    .WriteTo(x => x.PackageAware)
                    .IsOptional()
                ).WithParameter<bool>("server", pb => pb
                    .WithDescription("Is a server install.")
                    .WriteTo(x => x.Server)
                    .IsOptional())
                .WithParameter<bool>("installCertificateSilently", pb => pb
                    .WithDescription("Don't show an install certificate dialog asking to trust taldario.")
                    .WriteTo(x => x.InstallCertificateSilently)
                    .IsOptional()
                );
        }

        /// <summary>
        /// Every registered command ends its chain with this call, which is why each command class
        /// carries Verbose and LogPath.
        /// </summary>
        public static ICommandBuilder<T> WithLoggingParameters<T>(this ICommandBuilder<T> cb)
            where T : ICommandWithLogging
        {
            return
                cb.WithParameter("v", VerbosityParameterSpecification<T>())
                    .WithParameter("log", LogPathParameterSpecification<T>());
        }

        /// <summary>
        /// Returned as a factory so that each T gets its own lambda typed for
        /// IParameterBuilder&lt;T, bool&gt;, which lets WithParameter infer the parameter type from
        /// the argument.
        /// </summary>
        private static Func<IParameterBuilder<T, bool>, IParameterBuilder<T, bool>>
            VerbosityParameterSpecification<T>() where T : ICommandWithLogging
        {
            return pb => pb
                .WithDescription("Show all logging during command execution.")
                .WriteTo(x => x.Verbose).IsOptionalWithDefault(true);
        }

        private static Func<IParameterBuilder<T, string>, IParameterBuilder<T, string>>
            LogPathParameterSpecification<T>() where T : ICommandWithLogging
        {
            return pb => pb
                .WithDescription("Writes the log to the given path.")
                .WriteTo(x => x.LogPath)
                .WithValueParser(PathParser)
                .IsOptional();
        }

        /// <summary>
        /// Returns the input unchanged, so a relative path stays relative. The result of
        /// Path.GetFullPath is discarded, and the call only serves to throw on input it rejects,
        /// such as an empty string.
        /// </summary>
        private static string PathParser(string s)
        {
            Path.GetFullPath(s);
            return s;
        }
    }
}
