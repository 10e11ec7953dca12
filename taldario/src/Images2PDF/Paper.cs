/*
 * Gives the page width and height for each supported paper size in millimetres, the unit Convert
 * derives for image sizes from pixels and dpi, so DrawingTools.AdjustObjectBox can fit one into
 * the other. The A sizes are the ISO 216 sizes, and Letter is 8.5 by 11 inches rounded to whole
 * millimetres. Width and Height mirror each other: landscape swaps the portrait pair, so the
 * Height of a size in portrait equals its Width in landscape.
 */
namespace taldario.Images2PDF
{    
    /// <summary>
    /// Defines the paper size
    /// </summary>
    public static class Paper
    {
        /// <summary>
        /// Gets the paper width
        /// </summary>
        /// <param name="paperSize">The paper size type to be verified</param>
        /// <param name="paperOrientation">The paper orientation type to be verified</param>
        /// <returns>Returns the paper width value</returns>
        public static int Width(PaperSize paperSize, PaperOrientation paperOrientation)
        {
            if (paperSize == taldario.Images2PDF.PaperSize.A1)
            {
                // Any orientation other than Portrait is treated as landscape, here and in every
                // branch below.
                if (paperOrientation == PaperOrientation.Portrait)
                    return 594;
                else
                    return 841;
            }
            if (paperSize == taldario.Images2PDF.PaperSize.A2)
            {
                if (paperOrientation == PaperOrientation.Portrait)
                    return 420;
                else
                    return 594;
            }
            if (paperSize == taldario.Images2PDF.PaperSize.A3)
            {
                if (paperOrientation == PaperOrientation.Portrait)
                    return 297;
                else
                    return 420;
            }
            // A4 portrait gives a width of 210, and Height gives 297 for the same setting, so
            // Convert builds a 210 by 297 mm page.
            if (paperSize == taldario.Images2PDF.PaperSize.A4)
            {
                if (paperOrientation == PaperOrientation.Portrait)
                    return 210;
                else
                    return 297;
            }
            if (paperSize == taldario.Images2PDF.PaperSize.A5)
            {
                if (paperOrientation == PaperOrientation.Portrait)
                    return 148;
                else
                    return 210;
            }
            if (paperSize == taldario.Images2PDF.PaperSize.A6)
            {
                if (paperOrientation == PaperOrientation.Portrait)
                    return 105;
                else
                    return 148;
            }
            // Letter is 215.9 by 279.4 mm, rounded here to 216 by 279.
            if (paperSize == taldario.Images2PDF.PaperSize.Letter)
            {
                if (paperOrientation == PaperOrientation.Portrait)
                    return 216;
                else
                    return 279;
            }
            // Any other size, including Original, gives 0. Convert asks for paper sizes only when
            // the size is not Original. A width of 0 would make AdjustObjectBox return an empty
            // box, since 0 is below the borders plus its minimum of 10.
            return 0;
        }

        /// <summary>
        /// Gets the paper height
        /// </summary>
        /// <param name="paperSize">The paper size type</param>
        /// <param name="paperOrientation">The paper orientation type</param>
        /// <returns>Returns the paper height value</returns>
        public static int Height(PaperSize paperSize, PaperOrientation paperOrientation)
        {
            // Checks the same sizes in the same order as Width, with the portrait and landscape
            // results exchanged.
            if (paperSize == taldario.Images2PDF.PaperSize.A1)
            {
                if (paperOrientation == PaperOrientation.Portrait)
                    return 841;
                else
                    return 594;
            }
            if (paperSize == taldario.Images2PDF.PaperSize.A2)
            {
                if (paperOrientation == PaperOrientation.Portrait)
                    return 594;
                else
                    return 420;
            }
            if (paperSize == taldario.Images2PDF.PaperSize.A3)
            {
                if (paperOrientation == PaperOrientation.Portrait)
                    return 420;
                else
                    return 297;
            }
            if (paperSize == taldario.Images2PDF.PaperSize.A4)
            {
                if (paperOrientation == PaperOrientation.Portrait)
                    return 297;
                else
                    return 210;
            }
            if (paperSize == taldario.Images2PDF.PaperSize.A5)
            {
                if (paperOrientation == PaperOrientation.Portrait)
                    return 210;
                else
                    return 148;
            }
            if (paperSize == taldario.Images2PDF.PaperSize.A6)
            {
                if (paperOrientation == PaperOrientation.Portrait)
                    return 148;
                else
                    return 105;
            }
            if (paperSize == taldario.Images2PDF.PaperSize.Letter)
            {
                if (paperOrientation == PaperOrientation.Portrait)
                    return 279;
                else
                    return 216;
            }
            // As in Width, an unlisted size gives 0.
            return 0;
        }
    }
}
