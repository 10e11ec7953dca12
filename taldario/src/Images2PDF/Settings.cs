/*
 * Holds the Images2PDF settings as plain objects and moves them to and from a flat key-value Data
 * store. Images2PDFSettingsData groups the import, export and miscellaneous values. StoreValues
 * writes each value as an escaped string under a backslash-separated key, and ReadValues reads the
 * same keys back onto the existing objects. Images2PDFSettings owns one Data instance, clears and
 * fills it around each call, and hands it to an IStorage that reads or writes the file. The copy
 * constructor reuses the same store-and-read round trip in memory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using taldario.DataStorage;
using taldario.DataStorage.Storage;

namespace taldario.Images2PDF
{
    /// <summary>
    /// Borders inside the paper, in millimetres.
    /// </summary>
    public class Borders
    {
        /// <summary>
        /// Fields are public and mutable; ReadValues overwrites them in place on the Borders object
        /// the Image already holds rather than replacing it.
        /// </summary>
        public float left;
        public float right;
        public float top;
        public float bottom;

        /// <summary>
        /// Parameter order is left, right, top, bottom, not the clockwise top, right, bottom, left.
        /// </summary>
        public Borders(float left, float right, float top, float bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }

    /// <summary>
    /// The export settings of the PDF; defaults as the export settings control shows them.
    /// </summary>
    public class PDFSettings
    {
        public string title = "";
        public string author = "";
        public string subject = "";
        public string keywords = "";
        public PageLayout pageLayout = PageLayout.SinglePage;
        public PageMode pageMode = PageMode.UseNone;
        public bool jpegLeaveAsOriginal = true;
        /// <summary>
        /// Quality in percent; the export dialog's JPEG quality label shows this default as 75%.
        /// </summary>
        public int jpegQualityFactor = 75;
        public bool reduceImageSize;
        /// <summary>
        /// reduceImageSize has no initializer and so starts false.
        /// </summary>
        public int reduceImageSizePercentage = 50;
    }

    /// <summary>
    /// ImageSettings holds what the program gives each image it imports: the fields of Image that
    /// are not read from the file.
    /// </summary>
    public class ImportSettings
    {
        /// <summary>
        /// A template Image: ReadValues fills only the paper, orientation, border, cut-line, colour
        /// and rotation fields, so any other Image field keeps what new Image() gave it.
        /// </summary>
        public Image ImageSettings = new Image();
    }

    public class ExportSettings
    {
        public PDFSettings PDFSettings = new PDFSettings();
    }

    public class Miscellaneous
    {
        /// <summary>
        /// Stored and read back as a plain string; nothing here checks that a language file of that
        /// name exists.
        /// </summary>
        public string language = "English";
        public bool dontShowResultMessage;
    }

    public class Images2PDFSettingsData
    {
        public ImportSettings ImportSettings = new ImportSettings();
        public ExportSettings ExportSettings = new ExportSettings();
        public Miscellaneous Miscellaneous = new Miscellaneous();

        public Images2PDFSettingsData()
        {
        }

        /// <summary>
        /// A deep copy: changing the copy leaves the source unchanged.
        /// </summary>
        public Images2PDFSettingsData(Images2PDFSettingsData source)
        {
            // The copy works by value because every field is turned into a string and parsed back
            // into the fresh objects the field initializers created. Only keys that StoreValues
            // writes are carried over, so Image fields outside that list take their new Image()
            // defaults instead of the source's.
            Data data = Data.CreateDataStorage();
            // Passing "" on both sides keeps the keys unprefixed; both calls must use the same
            // path or ReadValues would find nothing.
            source.StoreValues(data, "");
            ReadValues(data, "");
        }

        /// <summary>
        /// A missing or unreadable value keeps its default.
        /// </summary>
        public void ReadValues(Data data, string path)
        {
            // Looks up the prefixed key and returns the unescaped string, or null when the key is
            // absent; the ?? lines below rely on that null to keep the current value.
            Func<string, string> get = key => data.Values.TryGetValue(path + key, out string value) ? Data.UnescapeString(value) : null;
            Image image = ImportSettings.ImageSettings;
            // Segments are separated by backslashes and mirror the nesting of the fields, for
            // example "ImportSettings\ImageSettings\PaperSize"; StoreValues must use exactly the
            // same strings.
            string imagePath = "ImportSettings\\ImageSettings\\";
            image.paperSize = Tools.Tools.GetPaperSizeValue(get(imagePath + "PaperSize"), image.paperSize);
            image.paperOrientation = Tools.Tools.GetPaperOrientationValue(get(imagePath + "PaperOrientation"), image.paperOrientation);
            image.useBorders = Tools.Tools.GetBoolValue(get(imagePath + "UseBorders"), image.useBorders);
            image.borders.left = Tools.Tools.GetFloatValue(get(imagePath + "Borders\\Left"), image.borders.left);
            image.borders.right = Tools.Tools.GetFloatValue(get(imagePath + "Borders\\Right"), image.borders.right);
            image.borders.top = Tools.Tools.GetFloatValue(get(imagePath + "Borders\\Top"), image.borders.top);
            image.borders.bottom = Tools.Tools.GetFloatValue(get(imagePath + "Borders\\Bottom"), image.borders.bottom);
            image.cutLines = Tools.Tools.GetCutLinesValue(get(imagePath + "CutLines"), image.cutLines);
            // Reads what StoreValues writes, which is ColorTranslator.ToHtml output: a name for
            // named colours and #RRGGBB otherwise.
            image.backgroundColor = Tools.Tools.GetBackgroundColorValue(get(imagePath + "BackgroundColor"), image.backgroundColor);
            image.rotation = Tools.Tools.GetRotationValue(get(imagePath + "Rotation"), image.rotation);

            PDFSettings pdf = ExportSettings.PDFSettings;
            string pdfPath = "ExportSettings\\PDFSettings\\";
            pdf.title = get(pdfPath + "Title") ?? pdf.title;
            pdf.author = get(pdfPath + "Author") ?? pdf.author;
            pdf.subject = get(pdfPath + "Subject") ?? pdf.subject;
            pdf.keywords = get(pdfPath + "Keywords") ?? pdf.keywords;
            Enum.TryParse(get(pdfPath + "PageLayout"), out pdf.pageLayout);
            Enum.TryParse(get(pdfPath + "PageMode"), out pdf.pageMode);
            pdf.jpegLeaveAsOriginal = Tools.Tools.GetBoolValue(get(pdfPath + "JpegLeaveAsOriginal"), pdf.jpegLeaveAsOriginal);
            pdf.jpegQualityFactor = Tools.Tools.GetIntValue(get(pdfPath + "JpegQualityFactor"), pdf.jpegQualityFactor);
            pdf.reduceImageSize = Tools.Tools.GetBoolValue(get(pdfPath + "ReduceImageSize"), pdf.reduceImageSize);
            pdf.reduceImageSizePercentage = Tools.Tools.GetIntValue(get(pdfPath + "ReduceImageSizePercentage"), pdf.reduceImageSizePercentage);

            // Miscellaneous keys sit directly under the path, so with path "" the key is
            // "Miscellaneous\Language".
            Miscellaneous.language = get("Miscellaneous\\Language") ?? Miscellaneous.language;
            Miscellaneous.dontShowResultMessage = Tools.Tools.GetBoolValue(get("Miscellaneous\\DontShowResultMessage"), Miscellaneous.dontShowResultMessage);
        }

        public void StoreValues(Data data, string path)
        {
            Image image = ImportSettings.ImageSettings;
            PDFSettings pdf = ExportSettings.PDFSettings;
            // Values are kept as objects and turned into text below with ToString. Enums are
            // therefore written by name, so PageLayout.SinglePage becomes "SinglePage", which
            // Enum.TryParse in ReadValues accepts; bools become "True" or "False".
            var values = new Dictionary<string, object>
            {
                { "ImportSettings\\ImageSettings\\PaperSize", image.paperSize },
                { "ImportSettings\\ImageSettings\\PaperOrientation", image.paperOrientation },
                { "ImportSettings\\ImageSettings\\UseBorders", image.useBorders },
                { "ImportSettings\\ImageSettings\\Borders\\Left", image.borders.left },
                { "ImportSettings\\ImageSettings\\Borders\\Right", image.borders.right },
                { "ImportSettings\\ImageSettings\\Borders\\Top", image.borders.top },
                { "ImportSettings\\ImageSettings\\Borders\\Bottom", image.borders.bottom },
                { "ImportSettings\\ImageSettings\\CutLines", image.cutLines },
                { "ImportSettings\\ImageSettings\\BackgroundColor", ColorTranslator.ToHtml(image.backgroundColor) },
                { "ImportSettings\\ImageSettings\\Rotation", image.rotation },
                { "ExportSettings\\PDFSettings\\Title", pdf.title },
                { "ExportSettings\\PDFSettings\\Author", pdf.author },
                { "ExportSettings\\PDFSettings\\Subject", pdf.subject },
                { "ExportSettings\\PDFSettings\\Keywords", pdf.keywords },
                { "ExportSettings\\PDFSettings\\PageLayout", pdf.pageLayout },
                { "ExportSettings\\PDFSettings\\PageMode", pdf.pageMode },
                { "ExportSettings\\PDFSettings\\JpegLeaveAsOriginal", pdf.jpegLeaveAsOriginal },
                { "ExportSettings\\PDFSettings\\JpegQualityFactor", pdf.jpegQualityFactor },
                { "ExportSettings\\PDFSettings\\ReduceImageSize", pdf.reduceImageSize },
                { "ExportSettings\\PDFSettings\\ReduceImageSizePercentage", pdf.reduceImageSizePercentage },
                { "Miscellaneous\\Language", Miscellaneous.language },
                { "Miscellaneous\\DontShowResultMessage", Miscellaneous.dontShowResultMessage },
            };
            foreach (var pair in values)
            {
                // Every value is escaped, numbers included, matching ReadValues, which unescapes
                // whatever it finds; the path prefix is prepended here just as ReadValues prepends
                // it on lookup.
                data.SetValue(path + pair.Key, Data.EscapeString(pair.Value.ToString()));
            }
        }
    }

    /// <summary>
    /// Loads and saves the Images2PDF settings through a storage, the way the hot folder settings
    /// are kept.
    /// </summary>
    public class Images2PDFSettings
    {
        private readonly IStorage storage;
        /// <summary>
        /// One Data instance is reused for every load and save; each call clears it first so keys
        /// from an earlier file do not mix into the next.
        /// </summary>
        private readonly Data data = Data.CreateDataStorage();

        public Images2PDFSettingsData Images2PDFSettingsData { get; set; } = new Images2PDFSettingsData();

        public Images2PDFSettings(IStorage storage)
        {
            this.storage = storage;
        }

        /// <summary>
        /// Returns false, and keeps the current values, when the file cannot be read.
        /// </summary>
        public bool LoadData(string fileName)
        {
            try
            {
                data.Clear();
                // The storage reads into whatever Data it is given, so it must be set before
                // ReadData.
                storage.Data = data;
                storage.ReadData(fileName);
                // Values go into a fresh object that is swapped in only after ReadData and
                // ReadValues finish; an exception from either leaves Images2PDFSettingsData
                // untouched.
                var settingsData = new Images2PDFSettingsData();
                settingsData.ReadValues(data, "");
                Images2PDFSettingsData = settingsData;
                return true;
            }
            catch
            {
                // Every kind of exception becomes false, and the cause is not reported.
                return false;
            }
        }

        public bool SaveData(string fileName)
        {
            try
            {
                // Order matters: clear, fill from the current values, then attach and write, so
                // the file gets only the current keys.
                data.Clear();
                Images2PDFSettingsData.StoreValues(data, "");
                storage.Data = data;
                storage.WriteData(fileName);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
