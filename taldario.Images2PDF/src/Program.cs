/*
 * Runs the Images2PDF program: it loads the XML settings and the translator for the stored
 * language, then either edits the settings or imports the given files and exports them to a PDF.
 * On the export path, the export dialog writes to a temporary file, which Main copies to the
 * chosen name and then deletes. The export settings and the result-message choice are then copied
 * into the settings data and saved. Settings are written only after OK in the settings dialog or
 * after a finished export, so a cancelled run leaves the file untouched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using taldario.DataStorage.Storage;
using taldario.DynamicTranslator;

namespace taldario.Images2PDF
{
    internal static class Program
    {
        /// <summary>
        /// The version of the Images2PDF lists that this program reads.
        /// </summary>
        internal static readonly Version ListVersion = new Version(1, 0);

        /// <summary>
        /// Settings are kept per user under the application data folder, and SaveSettings creates
        /// the folder on the first save.
        /// </summary>
        internal static string SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "taldario", "Images2PDF", "Images2PDF.settings");

        /// <summary>
        /// Language files are looked for beside the executable, not in the working directory.
        /// </summary>
        internal static string LanguageFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "languages");

        /// <summary>
        /// Images2PDF [/settings] [image or list file (*.images2pdf) ...]: exports the images to a
        /// PDF through the export dialog, or with /settings opens the settings dialog.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            var settings = new Images2PDFSettings(new XmlStorage());
            settings.LoadData(SettingsFile);
            Images2PDFSettingsData data = settings.Images2PDFSettingsData;
            List<Language> languages = Language.FindLanguages(LanguageFolder);
            ITranslator translator = LoadTranslator(languages, data.Miscellaneous.language);

            // The switch may appear anywhere among the arguments and in any case; all other
            // arguments are then ignored.
            if (Array.Exists(args, a => a.Equals("/settings", StringComparison.OrdinalIgnoreCase)))
            {
                var settingsDialog = new SettingsDialog(data, languages);
                settingsDialog.Translate(translator);
                if (settingsDialog.ShowDialog() == DialogResult.OK)
                {
                    settings.Images2PDFSettingsData = settingsDialog.GetSettings();
                    SaveSettings(settings);
                }
                return;
            }

            // Every argument is handed to ImportFiles as a file name, so any other switch is
            // reported as a missing file.
            var exportDialog = new ExportDialog(data) { images = ImportFiles(args, data.ImportSettings.ImageSettings, translator) };
            exportDialog.Translate(translator);
            exportDialog.ShowDialog();
            if (!exportDialog.exported)
                return;

            // Copying with overwrite replaces an existing file of that name before the temporary
            // file is deleted.
            File.Copy(exportDialog.tempFilename, exportDialog.exportFilename, true);
            File.Delete(exportDialog.tempFilename);
            data.ExportSettings = exportDialog.GetExportSettings().ExportSettings;
            // The result dialog shows the sizes and time of the export, and its checkbox value is
            // stored so that later runs skip it.
            if (!data.Miscellaneous.dontShowResultMessage)
            {
                var resultDialog = new ResultDialog
                {
                    pdfFileSize = exportDialog.pdfFileSize,
                    imagesFileSize = exportDialog.imagesFileSize,
                    tsDuration = exportDialog.tsDuration,
                    dontShowResultMessage = false
                };
                resultDialog.Translate(translator);
                resultDialog.ShowDialog();
                data.Miscellaneous.dontShowResultMessage = resultDialog.dontShowResultMessage;
            }
            SaveSettings(settings);
        }

        /// <summary>
        /// The translator of the language in the settings, else of English.
        /// </summary>
        internal static ITranslator LoadTranslator(List<Language> languages, string language)
        {
            // The list must hold either the stored language or English; with neither, chosen is
            // null and the next line throws.
            Language chosen = languages.Find(l => l.CommonName == language) ?? languages.Find(l => l.CommonName == "English");
            return new Translator(chosen.FileName);
        }

        /// <summary>
        /// Images2PDF lists are read through Import.LoadImagesList; every frame of an image file
        /// becomes an entry with the import settings. Import's warnings and a missing image are shown
        /// in a message box, and the other files are still imported.
        /// </summary>
        internal static List<Image> ImportFiles(IEnumerable<string> files, Image imageSettings, ITranslator translator)
        {
            var images = new List<Image>();
            void Warn(string text) => MessageBox.Show(text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            var import = new Import();
            import.importEventHandler += (sender, e) => Warn(e.Description);
            foreach (string file in files)
            {
                if (!File.Exists(file))
                {
                    Warn(translator.GetFormattedTranslation("Messages", "Message019", file));
                    continue;
                }
                // The extension test ignores case, so LIST.IMAGES2PDF is read as a list too. A
                // list that Import cannot read yields null, which is taken as no entries.
                if (Path.GetExtension(file).Equals(".images2pdf", StringComparison.OrdinalIgnoreCase))
                {
                    images.AddRange(import.LoadImagesList(file, ListVersion) ?? new List<Image>());
                    continue;
                }
                taldario.Tools.Tools.GetImageProperties(file, out int width, out int height, out int framesCount);
                // Adds one entry per frame, each sharing the file name and the whole file size; a
                // three-frame file gives frames 0, 1 and 2, and a count of 0 adds nothing.
                for (int frame = 0; frame < framesCount; frame++)
                {
                    // Each entry takes the import settings' values, with a new Borders built from
                    // the four values instead of assigning imageSettings.borders.
                    images.Add(new Image
                    {
                        fileName = Path.GetFullPath(file),
                        fileSize = new FileInfo(file).Length,
                        frameIndex = frame,
                        framesCount = framesCount,
                        width = width,
                        height = height,
                        paperSize = imageSettings.paperSize,
                        paperOrientation = imageSettings.paperOrientation,
                        borders = new Borders(imageSettings.borders.left, imageSettings.borders.right, imageSettings.borders.top, imageSettings.borders.bottom),
                        useBorders = imageSettings.useBorders,
                        cutLines = imageSettings.cutLines,
                        backgroundColor = imageSettings.backgroundColor,
                        rotation = imageSettings.rotation
                    });
                }
            }
            return images;
        }

        private static void SaveSettings(Images2PDFSettings settings)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            settings.SaveData(SettingsFile);
        }
    }
}
