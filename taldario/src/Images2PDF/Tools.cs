using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Globalization;
using taldario.Images2PDF;
using Image = System.Drawing.Image;

namespace taldario.Tools
{
    #region Tools

    /// <summary>
    /// Method collection for PDF generation
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Values are produced only by GetImageColorFormat, which falls back to Rgb when no other
        /// test matches.
        /// </summary>
        public enum ImageColorFormat
        {
            Rgb,
            Cmyk,
            Indexed,
            Grayscale
        };

        #region static member

        /// <summary>
        /// Flag to abort the image processing
        /// </summary>
        private static bool stopProcessing;

        #endregion

        #region public methods

        #region settings

        /// <summary>
        /// Converts a string to a PlatformID value
        /// </summary>
        /// <param name="value">String value that should be converted</param>
        /// <param name="defaultValue">PlatformID value that is used, if the string value is invalid.null or empty</param>
        /// <returns>The corresponding PlatformID value</returns>
        public static PlatformID GetPlatformIDValue(string value, PlatformID defaultValue)
        {
            if (value == null || value.Trim().Length == 0)
            {
                return defaultValue;
            }
            // The comparison ignores case but not surrounding whitespace. Trim is used only for
            // the emptiness test, so " Unix " does not match.
            if (String.Compare(value, "Win32S", true) == 0)
            {
                return PlatformID.Win32S;
            }
            if (String.Compare(value, "Win32Windows", true) == 0)
            {
                return PlatformID.Win32Windows;
            }
            if (String.Compare(value, "Win32NT", true) == 0)
            {
                return PlatformID.Win32NT;
            }
            if (String.Compare(value, "WinCE", true) == 0)
            {
                return PlatformID.WinCE;
            }
            if (String.Compare(value, "Unix", true) == 0)
            {
                return PlatformID.Unix;
            }
            if (String.Compare(value, "Xbox", true) == 0)
            {
                return PlatformID.Xbox;
            }
            if (String.Compare(value, "MacOSX", true) == 0)
            {
                return PlatformID.MacOSX;
            }
            return defaultValue;
        }

        /// <summary>
        /// Converts a string to a Color value
        /// </summary>
        /// <param name="value">String value that should be converted</param>
        /// <param name="defaultValue">Color value that is used, if the string value is invalid.null or empty</param>
        /// <returns>The corresponding Color value</returns>
        public static Color GetBackgroundColorValue(string value, Color defaultValue)
        {
            if (value == null || value.Trim().Length == 0)
            {
                return defaultValue;
            }
            try
            {
                // FromHtml accepts forms such as "#RRGGBB", "#RGB" and named colours. Anything it
                // rejects falls back to defaultValue.
                return ColorTranslator.FromHtml(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Converts a string to a CutLines value
        /// </summary>
        /// <param name="value">String value that should be converted</param>
        /// <param name="defaultValue">CutLines value that is used, if the string value is invalid.null or empty</param>
        /// <returns>The corresponding CutLines value</returns>
        public static CutLines GetCutLinesValue(string value, CutLines defaultValue)
        {
            if (value == null || value.Trim().Length == 0)
            {
                return defaultValue;
            }
            // The match ignores case but not surrounding whitespace. Any other non-empty text,
            // including "No" itself, yields CutLines.No rather than defaultValue.
            if (String.Compare(value, "Short", true) == 0)
            {
                return CutLines.Short;
            }
            if (String.Compare(value, "Long", true) == 0)
            {
                return CutLines.Long;
            }
            return CutLines.No;
        }

        /// <summary>
        /// Converts a string to a PaperOrientation value
        /// </summary>
        /// <param name="value">String value that should be converted</param>
        /// <param name="defaultValue">PaperOrientation value that is used, if the string value is invalid.null or empty</param>
        /// <returns>The corresponding PaperOrientation value</returns>
        public static PaperOrientation GetPaperOrientationValue(string value, PaperOrientation defaultValue)
        {
            if (value == null || value.Trim().Length == 0)
            {
                return defaultValue;
            }
            // Only "Landscape", in any case, selects landscape. Every other non-empty text gives
            // Portrait, not defaultValue.
            if (String.Compare(value, "Landscape", true) == 0)
            {
                return PaperOrientation.Landscape;
            }
            return PaperOrientation.Portrait;
        }

        /// <summary>
        /// Converts a string to a PaperSize value
        /// </summary>
        /// <param name="value">String value that should be converted</param>
        /// <param name="defaultValue">PaperSize value that is used, if the string value is invalid.null or empty</param>
        /// <returns>The corresponding PaperSize value</returns>
        public static PaperSize GetPaperSizeValue(string value, PaperSize defaultValue)
        {
            if (value == null || value.Trim().Length == 0)
            {
                return defaultValue;
            }
            // The names are compared without case and without trimming. Unrecognised non-empty
            // text gives PaperSize.Original, not defaultValue.
            if (String.Compare(value, "A1", true) == 0)
            {
                return PaperSize.A1;
            }
            if (String.Compare(value, "A2", true) == 0)
            {
                return PaperSize.A2;
            }
            if (String.Compare(value, "A3", true) == 0)
            {
                return PaperSize.A3;
            }
            if (String.Compare(value, "A4", true) == 0)
            {
                return PaperSize.A4;
            }
            if (String.Compare(value, "A5", true) == 0)
            {
                return PaperSize.A5;
            }
            if (String.Compare(value, "A6", true) == 0)
            {
                return PaperSize.A6;
            }
            if (String.Compare(value, "Letter", true) == 0)
            {
                return PaperSize.Letter;
            }
            return PaperSize.Original;
        }

        /// <summary>
        /// Converts a string to a rotation value
        /// </summary>
        /// <param name="value">String value that should be converted</param>
        /// <param name="defaultValue">Rotation value that is used, if the string value is invalid.null or empty</param>
        /// <returns>The corresponding Rotation value</returns>
        public static int GetRotationValue(string value, int defaultValue)
        {
            if (value == null || value.Trim().Length == 0)
            {
                return defaultValue;
            }
            // Only these four exact strings are accepted. Other angles such as "45" or "360", and
            // padded text such as " 90", return defaultValue.
            if (String.Compare(value, "0", true) == 0)
            {
                return 0;
            }
            if (String.Compare(value, "90", true) == 0)
            {
                return 90;
            }
            if (String.Compare(value, "180", true) == 0)
            {
                return 180;
            }
            if (String.Compare(value, "270", true) == 0)
            {
                return 270;
            }
            return defaultValue;
        }

        /// <summary>
        /// Converts a string to a Version value
        /// </summary>
        /// <param name="value">String representation of a version</param>
        /// <param name="defaultValue">Version value that is used, if the string value is invalid.null or empty</param>
        /// <returns>The corresponding Version value</returns>
        public static Version GetVersionValue(string value, Version defaultValue)
        {
            if (value == null || value.Trim().Length == 0)
            {
                return defaultValue;
            }
            string[] versionValues = value.Split('.');
            int major = 0;
            int minor = 0;
            int build = 0;
            int revision = 0;
            try
            {
                return new Version(value);
            }
            catch (Exception exception)
            {
                if (exception is FormatException || exception is ArgumentException)
                {
                    major = Tools.GetIntValue(versionValues[0], defaultValue.Major);
                    if (versionValues.Length == 1)
                    {
                        return new Version(major, 0);
                    }
                    if (versionValues.Length > 1)
                    {
                        minor = Tools.GetIntValue(versionValues[1], defaultValue.Minor);
                        if (versionValues.Length == 2)
                        {
                            return new Version(major, minor);
                        }
                    }
                    if (versionValues.Length > 2)
                    {
                        build = Tools.GetIntValue(versionValues[2], defaultValue.Build);
                        if (versionValues.Length == 3)
                        {
                            return new Version(major, minor, build);
                        }
                    }
                    if (versionValues.Length > 3)
                    {
                        revision = Tools.GetIntValue(versionValues[3], defaultValue.Revision);
                        return new Version(major, minor, build, revision);
                    }
                }
                else
                {
                    throw;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Converts a string to a boolean value
        /// </summary>
        /// <param name="value">String value that should be converted</param>
        /// <param name="defaultValue">Boolean value that is used, if the string value is invalid.null or empty</param>
        /// <returns>The corresponding boolean value</returns>
        public static bool GetBoolValue(string value, bool defaultValue)
        {
            if (value == null || value.Trim().Length == 0)
            {
                return defaultValue;
            }
            try
            {
                // Boolean.Parse accepts only "true" or "false" in any case, with surrounding
                // whitespace. Text such as "1" or "yes" returns defaultValue.
                return Boolean.Parse(value);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Converts a string to a float value
        /// </summary>
        /// <param name="value">String value that should be converted</param>
        /// <param name="defaultValue">Float value that is used, if the string value is invalid.null or empty</param>
        /// <returns>The corresponding Float value</returns>
        public static float GetFloatValue(string value, float defaultValue)
        {
            if (value == null || value.Trim().Length == 0)
            {
                return defaultValue;
            }
            try
            {
                // Single.Parse and Int32.Parse use the current culture, so the decimal and group
                // separators accepted depend on the machine's regional settings. Overflowing or
                // malformed text returns defaultValue.
                return Single.Parse(value);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Converts a string to an integer value
        /// </summary>
        /// <param name="value">String value that should be converted</param>
        /// <param name="defaultValue">Integer value that is used, if the string value is invalid.null or empty</param>
        /// <returns>The corresponding integer value</returns>
        public static int GetIntValue(string value, int defaultValue)
        {
            if (value == null || value.Trim().Length == 0)
            {
                return defaultValue;
            }
            try
            {
                return Int32.Parse(value);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Converts a string to a long value
        /// </summary>
        /// <param name="value">String value that should be converted</param>
        /// <param name="defaultValue">Long value that is used, if the string value is invalid.null or empty</param>
        /// <returns>The corresponding Long value</returns>
        public static long GetLongValue(string value, long defaultValue)
        {
            if (value == null || value.Trim().Length == 0)
            {
                return defaultValue;
            }
            try
            {
                return Int64.Parse(value);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Converts a string to a DateTime value
        /// </summary>
        /// <param name="value">String value that should be converted</param>
        /// <param name="format">Format of the DateTime string</param>
        /// <param name="defaultValue">DateTime value that is used, if the string value is invalid.null or empty</param>
        /// <returns>The corresponding DateTime value</returns>
        public static DateTime GetDateTimeValue(string value, string format, DateTime defaultValue)
        {
            if (value == null || value.Trim().Length == 0)
            {
                return defaultValue;
            }
            try
            {
                // The invariant culture makes the format independent of regional settings. The
                // text must match the format exactly. A null format also ends in defaultValue,
                // because every exception is caught.
                return DateTime.ParseExact(value, format, CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        #endregion

        /// <summary>
        /// Formats a double value for internal usage by rounding it to the specified number of decimals and using a '.' as decimal separator
        /// </summary>
        /// <param name="value">Number that should be formatted</param>
        /// <param name="precision">Count of digits after the decimal separator</param>
        /// <returns>A string that represents the rounded number</returns>
        public static string FormatNumber(double value, int precision)
        {
            // round on full values first
            double roundedValue = Math.Round(value);
            // Math.Round without a digit count rounds halves to even, so 2.5 gives "2" with
            // precision 0. With precision 2, 1.234 gives "1.23", 2.004 gives "2", and 2.5 gives
            // "2.50". The whole-number shortcut drops trailing zeros only when the value would
            // round to an integer anyway.
            if (precision == 0 || roundedValue == Math.Round(value, precision))
            {
                // no decimals found
                return roundedValue.ToString("0");
            }
            // PadRight builds the format from the precision: 2 gives "0." padded to "0.00".
            // ToString follows the current culture, so a comma separator is swapped back to '.'.
            // No group separator is produced, because the format has no ','.
            return value.ToString("0.".PadRight(2 + precision, '0')).Replace(',', '.');
        }

        /// <summary>
        /// Recalculates a millimeter value to a point value
        /// </summary>
        /// <param name="millimeters">Value in millimeter</param>
        /// <returns>Recalculated point value</returns>
        public static double MillimetersToPoints(double millimeters)
        {
            // There are 72 points and 25.4 millimetres per inch, so 210 mm gives about 595.28
            // points.
            return millimeters * (72 / 25.4);
        }

        /// <summary>
        /// The resolution of an image in dpi: 96, as the Windows graphics library gives, where the
        /// image stores none and it reads as 0
        /// </summary>
        /// <param name="resolution">Resolution read from the image</param>
        /// <returns>The resolution to size the image with</returns>
        public static float Dpi(float resolution)
        {
            return resolution > 0 ? resolution : 96;
        }

        /// <summary>
        /// Search for chars that have a special meaning in a literal string and escapes them with a backslash
        /// </summary>
        /// <param name="value">Input string</param>
        /// <returns>Modified string</returns>
        /// <remarks>Chars(\,n,r,t,b,f,(,)) become (\\,\n,\r,\t,\b,\f,\(,\))</remarks>
        public static string ReplaceLiteralChars(string value)
        {
            if (value.Length == 0)
            {
                return value;
            }
            // Backslashes must be doubled first. Otherwise the backslashes added by the later
            // replacements would be doubled again, and "(" would become "\\\\(" instead of "\\(".
            // A null value throws at the Length check.
            return value.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t").Replace("\b", "\\b").Replace("\f", "\\f").Replace("(", "\\(").Replace(")", "\\)");
        }

        /// <summary>
        /// Converts an ASCII string to UTF16BE and Hex encodes the result
        /// </summary>
        /// <param name="value">Input string</param>
        /// <returns>Encoded value</returns>
        public static string ConvertToBigEndianUnicodeString(string value)
        {
            string encodedValue = "";
            byte[] bytes = Encoding.BigEndianUnicode.GetBytes(value);
            foreach (byte byteValue in bytes)
            {
                encodedValue += byteValue.ToString("x2");
            }
            // GetBytes does not emit a byte order mark, so the "feff" prefix is added by hand as a
            // hex string. For example, "A" gives "feff0041". Characters outside the basic plane
            // come out as two surrogate code units of four hex digits each.
            return "feff" + encodedValue;
        }

        /// <summary>
        /// Determines whether the file is locked.
        /// </summary>
        /// <param name="file">File to check for lock</param>
        /// <returns><b>True</b> (file is locked) or <b>false</b> (file is not locked</returns>
        public static bool FileIsLocked(FileInfo file)
        {
            FileStream stream = null;
            try
            {
                // FileShare.None with ReadWrite succeeds only if no other handle has the file
                // open. The stream is closed in finally, so the check itself leaves no lock
                // behind.
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
                // a missing file also reports true. UnauthorizedAccessException, which a read-only
                // file raises, is not caught and propagates.
                return true;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the color format of an Image
        /// </summary>
        /// <param name="image">Image the color format should determined for</param>
        /// <returns>Color format of image</returns>
        static public ImageColorFormat GetImageColorFormat(Image image)
        {
            ImageFlags imageFlags = (ImageFlags)image.Flags;
            // The colour-space flags are checked before the pixel format. An image reporting a
            // CMYK, YCCK or gray colour space is classified by that space even when its pixel
            // format would match a later test.
            if ((imageFlags & ImageFlags.ColorSpaceCmyk) == ImageFlags.ColorSpaceCmyk || (imageFlags & ImageFlags.ColorSpaceYcck) == ImageFlags.ColorSpaceYcck)
            {
                // color space CMYK or YCCK
                return ImageColorFormat.Cmyk;
            }
            if ((imageFlags & ImageFlags.ColorSpaceGray) == ImageFlags.ColorSpaceGray)
            {
                // color space GRAY
                return ImageColorFormat.Grayscale;
            }
            int format = (int)image.PixelFormat;
            if (format == 8207)
            {
                // CMYK
                return ImageColorFormat.Cmyk;
            }
            // This is a bit test, not an equality test. It runs after the exact match above, so
            // that exact value is never reported as Indexed.
            if ((format & (int)PixelFormat.Indexed) != 0)
            {
                // indexed format
                return ImageColorFormat.Indexed;
            }
            if (format == 4100)
            {
                // grayscale
                return ImageColorFormat.Grayscale;
            }
            // return RGB
            return ImageColorFormat.Rgb;
        }

        /// <summary>
        /// Recalculates RGB and CMYK color values (from 0 to 255) to PDF values in the range 0.0 to 1.0
        /// </summary>
        /// <param name="colorValue">Color value to recalculate</param>
        /// <returns>Recalculated color value</returns>
        public static double AdjustColorValue(byte colorValue)
        {
            // 0 maps to 0.0 and 255 to 1.0; 128 gives about 0.502.
            return (double)colorValue / 255;
        }

        /// <summary>
        /// Resizes all images of a multi page TIFF file.
        /// </summary>
        /// <param name="sourceImage">Source image</param>
        /// <param name="destinationFileName">Destination file name</param>
        /// <param name="size">Size of resized image</param>
        /// <param name="newSize">Recalculated size to keep the aspect ratio</param>
        /// <returns>Count of resized images</returns>
        public static int ResizeImage(Image sourceImage, string destinationFileName, Size size, out Size newSize)
        {
            int resizedImagesCount = 0;
            Image image = null;
            Image newImage = null;
            EncoderParameters encoderParamsFirstFrame = new EncoderParameters(2);
            EncoderParameter encoderParamCompression = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionLZW);
            EncoderParameter encoderParamFirstFrame = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
            EncoderParameter encoderParamLastFrame = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
            encoderParamsFirstFrame.Param[0] = encoderParamCompression;
            encoderParamsFirstFrame.Param[1] = encoderParamFirstFrame;
            EncoderParameters encoderParamsLastFrame = new EncoderParameters(2);
            encoderParamsLastFrame.Param[0] = encoderParamCompression;
            encoderParamsLastFrame.Param[1] = encoderParamLastFrame;
            ImageCodecInfo imageInfoTiff = Tools.GetEncoderInfo("image/tiff");
            float sourceWidth = sourceImage.Width;
            float sourceHeight = sourceImage.Height;
            float horizontalResolution = sourceImage.HorizontalResolution;
            float verticalResolution = sourceImage.VerticalResolution;
            float widthRatio = 0;
            float heightRatio = 0;

            // Each ratio is the scale that would make one side fit exactly. The smaller one is
            // used, so the result fits inside size and keeps the aspect ratio. For example, a
            // 2000x1000 source into 800x800 gives ratios 0.4 and 0.8, so the result is 800x400. A
            // 1000x2000 source gives 400x800.
            widthRatio = (float)size.Width / sourceWidth;
            heightRatio = (float)size.Height / sourceHeight;
            int targetWidth;
            int targetHeight;
            if (heightRatio < widthRatio)
            {
                // portrait
                targetWidth = (int)Math.Round(sourceWidth * heightRatio);
                targetHeight = size.Height;
            }
            else
            {
                // landscape
                targetWidth = size.Width;
                targetHeight = (int)Math.Round(sourceHeight * widthRatio);
            }
            newSize = new Size(targetWidth, targetHeight);

            // Only the first frame dimension is used. For a multi-page TIFF, that dimension lists
            // the pages.
            FrameDimension frameDim = new FrameDimension(sourceImage.FrameDimensionsList[0]);
            int frameCount = sourceImage.GetFrameCount(frameDim);
            for (int frameIdx = 0; frameIdx < frameCount; frameIdx++)
            {
                // The active frame has to be selected before DrawImage, which always draws the
                // currently active frame.
                sourceImage.SelectActiveFrame(frameDim, frameIdx);
                using (Bitmap resizedImage = new Bitmap(targetWidth, targetHeight))
                {
                    // The source DPI is copied so that the physical size recorded in the TIFF
                    // follows the new pixel count rather than a default resolution.
                    resizedImage.SetResolution(horizontalResolution, verticalResolution);
                    using (Graphics graphics = Graphics.FromImage(resizedImage))
                    {
                        // The source is drawn over white, so transparent areas of a frame end up
                        // white in the TIFF rather than keeping alpha.
                        graphics.Clear(Color.White);
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.SmoothingMode = SmoothingMode.HighQuality;
                        graphics.CompositingQuality = CompositingQuality.HighQuality;
                        graphics.DrawImage(sourceImage, 0, 0, targetWidth, targetHeight);
                        graphics.Dispose();
                    }
                    string tempFileName = Path.GetTempFileName();
                    FileStream imageStream = new FileStream(tempFileName, FileMode.Create);
                    resizedImage.Save(imageStream, ImageFormat.Tiff);
                    // The first frame creates the destination file with the MultiFrame save flag.
                    // Later frames are appended through SaveAdd on that same image with the page
                    // flag, so "image" must stay alive for the whole loop.
                    if (resizedImagesCount == 0)
                    {
                        // first image
                        image = Image.FromStream(imageStream);
                        image.Save(destinationFileName, imageInfoTiff, encoderParamsFirstFrame);
                    }
                    else
                    {
                        // next images
                        newImage = Image.FromStream(imageStream);
                        image.SaveAdd(newImage, encoderParamsLastFrame);
                        newImage.Dispose();
                    }
                    imageStream.Close();
                    if (File.Exists(tempFileName))
                    {
                        File.Delete(tempFileName);
                    }
                }
                // The count includes the frame just written, so the return value equals the number
                // of pages in the destination.
                resizedImagesCount++;
                // check if processing should be aborted
                if (stopProcessing)
                {
                    break;
                }
            }
            if (image != null)
            {
                image.Dispose();
            }
            if (newImage != null)
            {
                newImage.Dispose();
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return resizedImagesCount;
        }

        /// <summary>
        /// Resizes one images of a multi page TIFF file.
        /// </summary>
        /// <param name="sourceImage">Source image</param>
        /// <param name="frameIndex">Index of the frame to resize</param>
        /// <param name="destinationFileName">Destination file name</param>
        /// <param name="size">Size of resized image</param>
        /// <param name="newSize">Recalculated size to keep the aspect ratio</param>
        /// <returns>Count of resized images</returns>
        public static int ResizeImage(Image sourceImage, int frameIndex, string destinationFileName, Size size, out Size newSize)
        {
            EncoderParameters encoderParamsFirstFrame = new EncoderParameters(2);
            EncoderParameter encoderParamCompression = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionLZW);
            EncoderParameter encoderParamFirstFrame = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
            EncoderParameter encoderParamLastFrame = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
            encoderParamsFirstFrame.Param[0] = encoderParamCompression;
            encoderParamsFirstFrame.Param[1] = encoderParamFirstFrame;
            EncoderParameters encoderParamsLastFrame = new EncoderParameters(2);
            encoderParamsLastFrame.Param[0] = encoderParamCompression;
            encoderParamsLastFrame.Param[1] = encoderParamLastFrame;
            ImageCodecInfo imageInfoTiff = Tools.GetEncoderInfo("image/tiff");
            float sourceWidth = sourceImage.Width;
            float sourceHeight = sourceImage.Height;
            float horizontalResolution = Dpi(sourceImage.HorizontalResolution);
            float verticalResolution = Dpi(sourceImage.VerticalResolution);
            float widthRatio = 0;
            float heightRatio = 0;

            widthRatio = (float)size.Width / sourceWidth;
            heightRatio = (float)size.Height / sourceHeight;
            int targetWidth;
            int targetHeight;
            if (heightRatio < widthRatio)
            {
                // portrait
                targetWidth = (int)Math.Round(sourceWidth * heightRatio);
                targetHeight = size.Height;
            }
            else
            {
                // landscape
                targetWidth = size.Width;
                targetHeight = (int)Math.Round(sourceHeight * widthRatio);
            }
            newSize = new Size(targetWidth, targetHeight);
            
            FrameDimension frameDim = new FrameDimension(sourceImage.FrameDimensionsList[0]);
            sourceImage.GetFrameCount(frameDim);
            // SelectActiveFrame throws when frameIndex is outside the frame count of the first
            // dimension.
            sourceImage.SelectActiveFrame(frameDim, frameIndex);
            using (Bitmap resizedImage = new Bitmap(targetWidth, targetHeight))
            {
                resizedImage.SetResolution(horizontalResolution, verticalResolution);
                using (Graphics graphics = Graphics.FromImage(resizedImage))
                {
                    graphics.Clear(Color.White);
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = SmoothingMode.HighQuality;
                    graphics.CompositingQuality = CompositingQuality.HighQuality;
                    graphics.DrawImage(sourceImage, 0, 0, targetWidth, targetHeight);
                }
                string tempFileName = Path.GetTempFileName();
                FileStream imageStream = new FileStream(tempFileName, FileMode.Create);
                resizedImage.Save(imageStream, ImageFormat.Tiff);
                using (Image image = Image.FromStream(imageStream))
                {
                    // Only one frame is written, although the multi-frame save flag is used, so
                    // the destination holds a single page.
                    image.Save(destinationFileName, imageInfoTiff, encoderParamsFirstFrame);
                }
                imageStream.Close();
                if (File.Exists(tempFileName))
                {
                    File.Delete(tempFileName);
                }
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The result is 1 on every normal return; failures surface as exceptions instead.
            return 1;
        }

        /// <summary>
        /// Gets specific encoder info for a MIME type
        /// </summary>
        /// <param name="mimeType">MIME type the encoder info should be returned for</param>
        /// <returns>Encoder info of image processor</returns>
        public static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo encoderInfo in imageEncoders)
            {
                // The match is exact and case-sensitive. If no installed encoder has that MIME
                // type, the result is null.
                if (encoderInfo.MimeType == mimeType)
                {
                    return encoderInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks whether an image has a transparency plane
        /// </summary>
        /// <param name="image">Image to be checked for transparency</param>
        /// <returns>True if image has transparency, else false.</returns>
        public static bool ImageHasTransparencyPlane(Image image)
        {
            // elementary check of image
            if ((image.Flags & (int)ImageFlags.HasAlpha) != 0)
            {
                // Only the HasAlpha flag is read, and no pixels are scanned. An image whose format
                // carries alpha reports true even when every pixel is opaque.
                return true;
            }
            // all checks passed, no alpha channel found
            return false;
        }

        /// <summary>
        /// Adds a background plane in a specific color to an image with transparency plane
        /// </summary>
        /// <param name="image">Image to add background plane</param>
        /// <param name="backGroundPlaneColor">Color of background plane</param>
        /// <returns>Image with background plane</returns>
        public static Image AddBackGroundPlane(Image image, Color backGroundPlaneColor)
        {
            Bitmap newImage = new Bitmap(image.Width, image.Height);
            using (Graphics gp = Graphics.FromImage(newImage))
            {
                // The fill comes before the draw, so transparent and partly transparent pixels
                // blend over the colour instead of leaving alpha in the result. The input image is
                // not disposed; the caller still owns it.
                gp.FillRectangle(new SolidBrush(backGroundPlaneColor), 0, 0, newImage.Width, newImage.Height);
                // Passing the width and height draws pixel for pixel. Without them, DrawImage
                // scales by the ratio of the two resolutions, and the image would not fill the new
                // bitmap when its DPI differs from the screen's.
                gp.DrawImage(image, 0, 0, image.Width, image.Height);
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return newImage;
        }

        /// <summary>
        /// Gets properties of the first image of an image file
        /// </summary>
        /// <param name="fileName">Name of the file with the images</param>
        /// <param name="width">Width of the image</param>
        /// <param name="height">Height of the image</param>
        /// <param name="framesCount">Count of frames in image</param>
        public static void GetImageProperties(string fileName, out int width, out int height, out int framesCount)
        {
            framesCount = 1;
            using (Image image = Image.FromFile(fileName))
            {
                width = image.Width;
                height = image.Height;
                // Only the first frame dimension is counted; the width and height are those of the
                // first frame.
                FrameDimension frameDim = new FrameDimension(image.FrameDimensionsList[0]);
                framesCount = image.GetFrameCount(frameDim);
            }
        }

        /// <summary>
        /// Checks whether the file contains a valid image file
        /// </summary>
        /// <param name="fileName">Name of the file</param>
        /// <returns>True if file is an image file, else false</returns>
        public static bool IsValidImage(string fileName)
        {
            try
            {
                Image.FromFile(fileName).Dispose();
            }
            catch (OutOfMemoryException)
            {
                // GDI+ reports an unknown or corrupt image format as OutOfMemoryException. Other
                // errors, such as a missing file or denied access, are not caught and propagate.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves images as one multi page tiff file
        /// </summary>
        /// <param name="sourceFileNames">Name of images</param>
        /// <param name="destinationFileName">Name of the resulting file</param>
        /// <returns>Count of saved images</returns>
        public static int SaveImagesAsMultiPageTiff(string[] sourceFileNames, string destinationFileName)
        {
            return SaveImagesAsMultiPageTiff(sourceFileNames, destinationFileName, Color.Empty);
        }

        /// <summary>
        /// Saves images as one multi page tiff file
        /// </summary>
        /// <param name="sourceFileNames">Name of images</param>
        /// <param name="destinationFileName">Name of the resulting file</param>
        /// <param name="backGroundColor">Color of the background plane for images with transparency plane</param>
        /// <returns>Count of saved images</returns>
        public static int SaveImagesAsMultiPageTiff(string[] sourceFileNames, string destinationFileName, Color backGroundColor)
        {
            int imagesCount = 0;
            Image image = null;
            Image newImage = null;
            EncoderParameters encoderParamsFirstFrame = new EncoderParameters(2);
            EncoderParameter encoderParamCompression = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionLZW);
            EncoderParameter encoderParamFirstFrame = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
            EncoderParameter encoderParamLastFrame = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
            encoderParamsFirstFrame.Param[0] = encoderParamCompression;
            encoderParamsFirstFrame.Param[1] = encoderParamFirstFrame;
            EncoderParameters encoderParamsLastFrame = new EncoderParameters(2);
            encoderParamsLastFrame.Param[0] = encoderParamCompression;
            encoderParamsLastFrame.Param[1] = encoderParamLastFrame;
            ImageCodecInfo imageInfoTiff = Tools.GetEncoderInfo("image/tiff");
            // Every frame of every file becomes one page, so the count returned is the total
            // number of frames, not the number of files.
            foreach (string fileName in sourceFileNames)
            {
                Image sourceImage = Image.FromFile(fileName);
                FrameDimension frameDim = new FrameDimension(sourceImage.FrameDimensionsList[0]);
                int frameCount = sourceImage.GetFrameCount(frameDim);
                for (int frameIdx = 0; frameIdx < frameCount; frameIdx++)
                {
                    sourceImage.SelectActiveFrame(frameDim, frameIdx);
                    // The cast needs every source file to load as a bitmap. A metafile loads
                    // without error in Image.FromFile but fails here with InvalidCastException,
                    // after earlier pages have already been written.
                    Bitmap frameBitmap = (Bitmap)sourceImage;
                    MemoryStream imageStream = new MemoryStream();
                    frameBitmap.Save(imageStream, ImageFormat.Tiff);
                    if (imagesCount == 0)
                    {
                        // first image
                        image = Image.FromStream(imageStream);
                        // Color equality also compares the name and known-colour state, so only
                        // Color.Empty itself skips the background plane. A fully transparent
                        // colour built with Color.FromArgb still counts as a colour, and every
                        // frame then gets a plane whether or not it has transparency.
                        if (backGroundColor != Color.Empty)
                        {
                            using (Image plain = image)
                                image = AddBackGroundPlane(plain, backGroundColor);
                        }
                        image.Save(destinationFileName, imageInfoTiff, encoderParamsFirstFrame);
                    }
                    else
                    {
                        // next images
                        newImage = Image.FromStream(imageStream);
                        if (backGroundColor != Color.Empty)
                        {
                            using (Image plain = newImage)
                                newImage = AddBackGroundPlane(plain, backGroundColor);
                        }
                        image.SaveAdd(newImage, encoderParamsLastFrame);
                        newImage.Dispose();
                    }
                    imagesCount++;
                }
                sourceImage.Dispose();
            }
            // With an empty array, nothing is saved, no destination file is created, and 0 is
            // returned.
            if (sourceFileNames.Length > 0)
            {
                if (image != null)
                {
                    image.Dispose();
                }
                if (newImage != null)
                {
                    newImage.Dispose();
                }
            }
            return imagesCount;
        }

        #endregion
    }

    #endregion
}

namespace taldario.Images2PDF
{

    #region enumerations

    /// <summary>
    /// Possible sizes of thew cutlines
    /// </summary>
    public enum CutLines
    {
        /// <summary>
        /// GetCutLinesValue returns this member for any unrecognised non-empty text.
        /// </summary>
        No,
        Short,
        Long
    }

    /// <summary>
    /// Possible page layouts
    /// </summary>
    public enum PageLayout
    {
        SinglePage,
        OneColumn,
        TwoColumnLeft,
        TwoColumnRight,
        TwoPageLeft,
        TwoPageRight
    }

    /// <summary>
    /// Possible page modes
    /// </summary>
    public enum PageMode
    {
        UseNone,
        UseOutlines,
        UseThumbs,
        FullScreen,
        UseOC,
        UseAttachments
    }

    /// <summary>
    /// Possible settings for the paper ornentation of the cut lines
    /// </summary>
    public enum PaperOrientation
    {
        Portrait,
        Landscape
    }

    /// <summary>
    /// Possible sizes of the cut lines paper
    /// </summary>
    public enum PaperSize
    {
        /// <summary>
        /// GetPaperSizeValue returns this member for any unrecognised non-empty text.
        /// </summary>
        Original,
        A1,
        A2,
        A3,
        A4,
        A5,
        A6,
        Letter
    }

    #endregion
}
