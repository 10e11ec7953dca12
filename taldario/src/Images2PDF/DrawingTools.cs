namespace taldario.Images2PDF
{    
    /// <summary>
    /// A class containing drawing tools
    /// </summary>
    public static class DrawingTools
    {
        /// <summary>
        /// Adjust the internal size to the external size
        /// </summary>
        /// <param name="internalWidth">The internal width</param>
        /// <param name="internalHeight">The internal height</param>
        /// <param name="externalWidth">The external width</param>
        /// <param name="externalHeight">The external height</param>
        /// <param name="newInternalLeft">The modified left position of the internal size</param>
        /// <param name="newInternalTop">The modified top position of the internal size</param>
        /// <param name="newInternalWidth">The modified width of the internal size</param>
        /// <param name="newInternalHeight">The modified height of the internal size</param>
        /// <param name="borders">The borders inside the external size</param>
        public static void AdjustObjectBox(double internalWidth, double internalHeight, double externalWidth, double externalHeight, out double newInternalLeft, out double newInternalTop, out double newInternalWidth, out double newInternalHeight, Borders borders)
        {
            // Fits the image inside the paper minus its borders and keeps its aspect ratio. If
            // fewer than 10 units remain in either direction, an all-zero box is returned.
            int minSize = 10;
            if (externalWidth < (borders.left + borders.right + minSize) || externalHeight < (borders.top + borders.bottom + minSize))
            {
                newInternalLeft = 0;
                newInternalTop = 0;
                newInternalWidth = 0;
                newInternalHeight = 0;
                return;
            }
            externalWidth -= borders.left + borders.right;
            externalHeight -= borders.top + borders.bottom;
            // Aspect ratios are compared: a wider image fills the width and is centred vertically,
            // otherwise it fills the height. E.g. 100x50 in 150x200 gives 150x75 at top offset
            // 62.5.
            double iwh = internalWidth / internalHeight;
            double ewh = externalWidth / externalHeight;
            if (iwh > ewh)
            {
                newInternalWidth = externalWidth;
                newInternalHeight = newInternalWidth / iwh;
                newInternalLeft = borders.left;
                newInternalTop = borders.top + (externalHeight - newInternalHeight) / 2;
            }
            else
            {
                newInternalHeight = externalHeight;
                newInternalWidth = newInternalHeight * iwh;
                newInternalTop = borders.top;
                newInternalLeft = borders.left + ((externalWidth - newInternalWidth) / 2);
            }
        }
    }
}
