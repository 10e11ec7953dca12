using System;
using System.Collections.Generic;
using taldario.Images2PDF;

namespace Examples
{
    /// <summary>
    /// Convert (taldario): images to one PDF. Each image argument may carry options after '@': a
    /// paper size (A4, A5, ...: with borders and short cut lines), a rotation (90, 180, 270) or
    /// "long" cut lines, for example photo.png@A4@90. Every frame of a multi-page TIFF becomes a
    /// page.
    /// </summary>
    internal static class ImagesExample
    {
        public static int Run(string pdfFile, string imageList)
        {
            var images = new List<Image>();
            foreach (var argument in imageList.Split(','))
            {
                var parts = argument.Split('@');
                taldario.Tools.Tools.GetImageProperties(parts[0], out int width, out int height, out int frames);
                for (int frame = 0; frame < frames; frame++)
                {
                    var image = new Image { fileName = parts[0], frameIndex = frame, framesCount = frames, width = width, height = height };
                    foreach (var option in parts)
                    {
                        if (option.Length == 2 && char.IsLetter(option[0]) && Enum.TryParse(option, out PaperSize paper))
                        {
                            image.paperSize = paper;
                            image.useBorders = true;
                            image.cutLines = CutLines.Short;
                        }
                        image.rotation = taldario.Tools.Tools.GetRotationValue(option, image.rotation);
                        image.cutLines = option == "long" ? CutLines.Long : image.cutLines;
                    }
                    images.Add(image);
                }
            }
            var convert = new taldario.Images2PDF.Convert();
            convert.convertEventHandler += (sender, e) => Console.WriteLine("{0}/{1} {2}", e.CurrentStep, e.MaxSteps, e.Description);
            int result = convert.ConvertImages2PDF(images, new PDFSettings { title = "Images example", author = "Examples" }, pdfFile);
            Console.WriteLine("Result {0}: {1} bytes of images, {2} bytes of PDF", result, convert.importFilesSize, convert.exportFileSize);
            return result;
        }
    }
}
