/*
 * Tests translation, the start-up import of images and the choice of language for Images2PDF. Root
 * walks up from the test assembly's folder to the one holding the taldario.Images2PDF project, so
 * language files and sources are read from the project itself. The import test builds image files
 * with TestImages, runs Program.ImportFiles with a template Image, then saves and re-imports a
 * list file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using taldario.DynamicTranslator;
using taldario.Images2PDF;
using Xunit;
using Image = taldario.Images2PDF.Image;

namespace Tests
{
    public class Images2PDFProgramTests
    {
        private readonly string folder = TestFiles.NewFolder();

        private static string Root
        {
            get
            {
                string directory = Path.GetDirectoryName(typeof(Images2PDFProgramTests).Assembly.Location);
                while (!Directory.Exists(Path.Combine(directory, "taldario.Images2PDF")))
                    directory = Path.GetDirectoryName(directory);
                return directory;
            }
        }

        /// <summary>
        /// A new Translator is built on each access.
        /// </summary>
        private static Translator English => new Translator(Path.Combine(Root, "taldario.Images2PDF", "languages", "English.ini"));

        [Fact]
        public void TranslatorSetsTheTextsOfAFormAndItsControls()
        {
            string file = Path.Combine(folder, "Test.ini");
            // Sections are named after the type being translated; $this addresses the form itself
            // and other keys use control names. The \\n in the C# string is a backslash and n in
            // the file, which the translator turns into a newline.
            File.WriteAllText(file, "[System.Windows.Forms.Form]\n$this.Text=Window\nbox.Text=Group\nok.Text=Fine\n[Other.Text]\nHello=Hello {0}\\nagain\n");
            var translator = new Translator(file);
            var form = new Form { Text = "old" };
            var box = new GroupBox { Name = "box" };
            var ok = new Button { Name = "ok", Text = "OK" };
            var kept = new Label { Name = "kept", Text = "as it was" };
            var inner = new UserControl { Name = "inner", Text = "own section" };
            box.Controls.Add(ok);
            form.Controls.AddRange(new Control[] { box, kept, inner });

            translator.Translate(form);

            // ok is nested in box yet is still translated from the form's section. kept has no
            // entry and stays as it was, and inner is a UserControl whose text is not taken from
            // the form's section.
            Assert.Equal(new[] { "Window", "Group", "Fine", "as it was", "own section" }, new[] { form.Text, box.Text, ok.Text, kept.Text, inner.Text });
            Assert.Equal("Hello World\nagain", translator.GetFormattedTranslation("Other.Text", "Hello", "World"));
            // A missing key gives back the key itself.
            Assert.Equal("Missing", translator.GetTranslation("Other.Text", "Missing"));
        }

        [Fact]
        public void TheEnglishFileHoldsEveryTextTheProgramAsksFor()
        {
            // Matches GetTranslation and GetFormattedTranslation calls whose section and key are
            // both string literals. Since a missing key returns the key, a result that differs
            // from the key shows the English file has the entry.
            var asked = new Regex("Get(?:Formatted)?Translation\\(\\s*\"([^\"]+)\",\\s*\"([^\"]+)\"");
            Translator english = English;
            foreach (string source in Directory.GetFiles(Path.Combine(Root, "taldario.Images2PDF", "src"), "*.cs"))
                foreach (Match match in asked.Matches(File.ReadAllText(source)))
                    Assert.NotEqual(match.Groups[2].Value, english.GetTranslation(match.Groups[1].Value, match.Groups[2].Value));

            var dialog = new ExportDialog(new Images2PDFSettingsData());
            dialog.Translate(english);
            Assert.Equal("Export to PDF", dialog.Text);
            Assert.Equal("Writing the catalog object", string.Format(Document.Messages.Write, Document.Messages.CatalogObject));
            Label quality = dialog.Controls.Find("lblJPEGQuality", true).OfType<Label>().Single();
            // The 75 comes from the default jpegQualityFactor in PDFSettings.
            Assert.Equal("JPEG quality: 75%", quality.Text);
        }

        [Fact]
        public void TheStartImportsEveryFrameWithTheImportSettings()
        {
            string tiff = TestImages.Tiff(folder, Color.Red, Color.Blue), png = TestImages.Png(folder, "a.png", Color.Green);
            var settings = new Image { paperSize = PaperSize.A4, useBorders = true, rotation = 180, cutLines = CutLines.Long, backgroundColor = Color.Gray };
            List<Image> images = Program.ImportFiles(new[] { tiff, png }, settings, null);

            // The TIFF has two frames, red and blue, giving indices 0 and 1; the PNG has one
            // frame, index 0.
            Assert.Equal(new[] { 0, 1, 0 }, images.Select(i => i.frameIndex).ToArray());
            Assert.All(images, i => Assert.Equal(PaperSize.A4, i.paperSize));
            Assert.All(images, i => Assert.Equal(180, i.rotation));
            Assert.Equal(new FileInfo(png).Length, images[2].fileSize);
            images[0].borders.left = 1;
            // Changing an imported image's border leaves the template at 30, so each import gets
            // its own Borders object.
            Assert.Equal(30, settings.borders.left);

            string list = Path.Combine(folder, "list.images2pdf");
            new Images2PDFList { images2PDFListHeader = new Images2PDFListHeader(Program.ListVersion) }.Save(list, images);
            // The saved list holds the three images, and adding the PNG gives 3 + 1 = 4.
            Assert.Equal(4, Program.ImportFiles(new[] { list, png }, settings, null).Count);
        }

        [Fact]
        public void TheStartFallsBackToEnglish()
        {
            List<Language> languages = Language.FindLanguages(Path.Combine(Root, "taldario.Images2PDF", "languages"));
            Assert.Equal("English", languages.Single().CommonName);
            // English is the only language found, so asking for Klingon yields the English
            // translator.
            Assert.Equal("PDF files", Program.LoadTranslator(languages, "Klingon").GetTranslation("taldario.Images2PDF.ExportDialog.Text", "PDFFiles"));
        }
    }
}
