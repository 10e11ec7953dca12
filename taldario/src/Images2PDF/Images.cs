/*
 * Keeps the settings for each image page and reads and writes them as an XML list file. Save
 * writes a root Images2PDFList element holding a Header element, built from the
 * images2PDFListHeader field, and a Data element with one Image element per list entry. LoadHeader
 * and LoadImages each load the same file again to read those two parts back. Import calls
 * LoadHeader first and rejects the file unless its list version's major number is non-zero and
 * matches the expected one, so the default header, whose version is 0.0, must be replaced before
 * Save. Every element is optional on reading, and a missing one keeps the value a new object
 * starts with.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using taldario.Tools;
using System.Reflection;
using System.Text;
using taldario.DataStorage;

namespace taldario.Images2PDF
{  
    /// <summary>
    /// Defines the image class
    /// </summary>
    public class Image
    {        
        /// <summary>
        /// The absolute file name
        /// </summary>
        public string fileName = "";
        /// <summary>
        /// The file size
        /// </summary>
        public long fileSize;
        /// <summary>
        /// The frames count
        /// </summary>
        public int framesCount = 1;
        /// <summary>
        /// The actual frame index
        /// </summary>
        public int frameIndex;
        /// <summary>
        /// The affected state
        /// </summary>
        public bool isChecked = true;
        /// <summary>
        /// The image with in pixel
        /// </summary>
        public int width;
        /// <summary>
        /// The image height in pixel
        /// </summary>
        public int height;
        /// <summary>
        /// The paper size
        /// </summary>
        public PaperSize paperSize;
        /// <summary>
        /// The paper orientation
        /// </summary>
        public PaperOrientation paperOrientation;
        /// <summary>
        /// The border settings
        /// </summary>
        public Borders borders = new Borders(30, 30, 30, 30);
        /// <summary>
        /// The cutline settings
        /// </summary>
        public CutLines cutLines;
        /// <summary>
        /// The use border state
        /// </summary>
        public bool useBorders;
        /// <summary>
        /// The background color
        /// </summary>
        public Color backgroundColor = Color.FromArgb(255, 255, 255);
        /// <summary>
        /// The rotation
        /// </summary>
        public int rotation;
    }

    /// <summary>
    /// Defines the Images2PDF list header
    /// </summary>
    public class Images2PDFListHeader
    {
        /// <summary>
        /// The Images2PDF list version
        /// </summary>
        public Version images2PDFListVersion;
        /// <summary>
        /// The create date of the Images2PDF list
        /// </summary>
        public DateTime createDate;
        /// <summary>
        /// The platform identifier
        /// </summary>
        public PlatformID platformID;
        /// <summary>
        /// The operating system version
        /// </summary>
        public Version operatingSystemVersion;
        /// <summary>
        /// The installed service pack
        /// </summary>
        public string servicePack;
        /// <summary>
        /// The common language runtime version
        /// </summary>
        public Version commonLanguageRuntimeVersion;
        /// <summary>
        /// The assembly version
        /// </summary>
        public Version assemblyVersion;

        /// <summary>
        /// Fills every field from the running process when the header is built, so a header made
        /// for saving describes the current machine and moment. createDate is local time, and the
        /// given version is stored unchanged.
        /// </summary>
        public Images2PDFListHeader(Version images2PDFListVersion)
        {
            this.createDate = DateTime.Now;
            this.images2PDFListVersion = images2PDFListVersion;

            this.platformID = System.Environment.OSVersion.Platform;
            this.operatingSystemVersion = System.Environment.OSVersion.Version;
            this.servicePack = System.Environment.OSVersion.ServicePack;
            this.commonLanguageRuntimeVersion = System.Environment.Version;

            // Takes the version of the entry assembly, the program that was started. Convert
            // stamps PDFs with the executing assembly instead, so the two can differ when this
            // code runs inside another program.
            this.assemblyVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
        }
    }

    /// <summary>
    /// Defines the Images2PDF list
    /// </summary>
    public class Images2PDFList
    {
        /// <summary>
        /// The Images2PDF list header
        /// </summary>
        public Images2PDFListHeader images2PDFListHeader = new Images2PDFListHeader(new Version());
        /// <summary>
        /// Save writes CreateDate with this format and LoadHeader parses it with the same one, so
        /// changing it affects reading files already written. It gives 14 digits with no separators
        /// and no time zone: four for the year, then two each for month, day, hour on a 24-hour
        /// clock, minute and second.
        /// </summary>
        public string dateTimeFormat = "yyyyMMddHHmmss";


        /// <summary>
        /// Loads the complete images list
        /// </summary>
        /// <param name="fileName">The file name of the images list</param>
        /// <returns>Returns a generic list of class images</returns>
        public List<Image> LoadImages(string fileName)
        {
            List<Image> images = new List<Image>();
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, references to external resources such as a DTD are not fetched
            // while the file loads.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(fileName);
            // Only Image elements directly under Data under the root are read, in document order,
            // which is also the page order Convert uses.
            string xmlDataNodes = "/Images2PDFList/Data/Image";
            // A root with another name matches nothing and gives an empty list rather than an
            // error, which Import reports as no images imported. A file that is not well-formed
            // XML throws XmlException from Load, which Import reports as a wrong format.
            foreach (XmlNode xmlDataNode in xmlDoc.SelectNodes(xmlDataNodes))
            {
                // A fresh image starts with 30 on each border, a white background, one frame and
                // checked, and any element left out of the file keeps that value.
                Image image = new Image();

                // Each border passes its current default as the fallback, unlike the size and
                // frame fields below, which pass zero.
                XmlNode xmlNode = xmlDataNode.SelectSingleNode("Borders/Bottom");
                if (xmlNode != null)
                    image.borders.bottom = Tools.Tools.GetFloatValue(xmlNode.InnerText, image.borders.bottom);

                xmlNode = xmlDataNode.SelectSingleNode("Borders/Left");
                if (xmlNode != null)
                    image.borders.left = Tools.Tools.GetFloatValue(xmlNode.InnerText, image.borders.left);

                xmlNode = xmlDataNode.SelectSingleNode("Borders/Right");
                if (xmlNode != null)
                    image.borders.right = Tools.Tools.GetFloatValue(xmlNode.InnerText, image.borders.right);

                xmlNode = xmlDataNode.SelectSingleNode("Borders/Top");
                if (xmlNode != null)
                    image.borders.top = Tools.Tools.GetFloatValue(xmlNode.InnerText, image.borders.top);

                xmlNode = xmlDataNode.SelectSingleNode("BackgroundColor");
                if (xmlNode != null)
                    image.backgroundColor = Tools.Tools.GetBackgroundColorValue(xmlNode.InnerText, image.backgroundColor);

                xmlNode = xmlDataNode.SelectSingleNode("CutLines");
                if (xmlNode != null)
                    image.cutLines = Tools.Tools.GetCutLinesValue(xmlNode.InnerText, image.cutLines);

                xmlNode = xmlDataNode.SelectSingleNode("FileName");
                if (xmlNode != null)
                    image.fileName = xmlNode.InnerText;

                // FileSize, FrameIndex, FramesCount and Height fall back to zero. Import takes a
                // zero file size as a cue to read the file length, and a zero frames count, width
                // or height as a cue to read all three from the image file, so zero here means
                // unknown rather than empty.
                xmlNode = xmlDataNode.SelectSingleNode("FileSize");
                if (xmlNode != null)
                    image.fileSize = Tools.Tools.GetLongValue(xmlNode.InnerText, 0);

                xmlNode = xmlDataNode.SelectSingleNode("FrameIndex");
                if (xmlNode != null)
                    image.frameIndex = Tools.Tools.GetIntValue(xmlNode.InnerText, 0);

                xmlNode = xmlDataNode.SelectSingleNode("FramesCount");
                if (xmlNode != null)
                    image.framesCount = Tools.Tools.GetIntValue(xmlNode.InnerText, 0);

                xmlNode = xmlDataNode.SelectSingleNode("Height");
                if (xmlNode != null)
                    image.height = Tools.Tools.GetIntValue(xmlNode.InnerText, 0);

                // Entries are returned whether checked or not; nothing is filtered on this value
                // here.
                xmlNode = xmlDataNode.SelectSingleNode("IsChecked");
                if (xmlNode != null)
                    image.isChecked = Tools.Tools.GetBoolValue(xmlNode.InnerText, true);

                xmlNode = xmlDataNode.SelectSingleNode("PaperOrientation");
                if (xmlNode != null)
                    image.paperOrientation = Tools.Tools.GetPaperOrientationValue(xmlNode.InnerText, image.paperOrientation);

                xmlNode = xmlDataNode.SelectSingleNode("PaperSize");
                if (xmlNode != null)
                    image.paperSize = Tools.Tools.GetPaperSizeValue(xmlNode.InnerText, image.paperSize);

                // Convert turns the image only for 90, 180 and 270, so any other value gives an
                // unturned page.
                xmlNode = xmlDataNode.SelectSingleNode("Rotation");
                if (xmlNode != null)
                    image.rotation = Tools.Tools.GetRotationValue(xmlNode.InnerText, 0);

                xmlNode = xmlDataNode.SelectSingleNode("UseBorders");
                if (xmlNode != null)
                    image.useBorders = Tools.Tools.GetBoolValue(xmlNode.InnerText, image.useBorders);

                xmlNode = xmlDataNode.SelectSingleNode("Width");
                if (xmlNode != null)
                    image.width = Tools.Tools.GetIntValue(xmlNode.InnerText, image.width);

                images.Add(image);
            }
            return images;
        }



        /// <summary>
        /// Loads the Images2PDF file header
        /// </summary>
        /// <param name="fileName">The Images2PDF file name</param>
        /// <returns>Returns the Images2PDFListHeader object</returns>
        public Images2PDFListHeader LoadHeader(string fileName)
        {
            // Starts from a header built on this machine. A missing CreateDate, PlatformID,
            // OperatingSystemVersion, ServicePack, CommonLanguageRuntimeVersion or AssemblyVersion
            // therefore reports the current machine's value rather than the writer's, while a
            // missing list version stays 0.0.
            Images2PDFListHeader images2PDFListHeader = new Images2PDFListHeader(new Version());
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(fileName);
            XmlNode xmlNode;
            // The trailing slash lets each element name be appended to form a full path such as
            // /Images2PDFList/Header/CreateDate.
            string xmlHeaderNodes = "/Images2PDFList/Header/";
            xmlNode = xmlDoc.SelectSingleNode(xmlHeaderNodes + "CreateDate");
            if (xmlNode != null)
                images2PDFListHeader.createDate = Tools.Tools.GetDateTimeValue(xmlNode.InnerText, this.dateTimeFormat, images2PDFListHeader.createDate);

            xmlNode = xmlDoc.SelectSingleNode(xmlHeaderNodes + "Images2PDFListVersion");
            if (xmlNode != null)
                images2PDFListHeader.images2PDFListVersion = Tools.Tools.GetVersionValue(xmlNode.InnerText, new Version(0, 0, 0, 1));

            xmlNode = xmlDoc.SelectSingleNode(xmlHeaderNodes + "PlatformID");
            if (xmlNode != null)
                images2PDFListHeader.platformID = Tools.Tools.GetPlatformIDValue(xmlNode.InnerText, images2PDFListHeader.platformID);

            xmlNode = xmlDoc.SelectSingleNode(xmlHeaderNodes + "OperatingSystemVersion");
            if (xmlNode != null)
                images2PDFListHeader.operatingSystemVersion = Tools.Tools.GetVersionValue(xmlNode.InnerText, images2PDFListHeader.operatingSystemVersion);

            xmlNode = xmlDoc.SelectSingleNode(xmlHeaderNodes + "ServicePack");
            if (xmlNode != null)
                images2PDFListHeader.servicePack = xmlNode.InnerText;

            xmlNode = xmlDoc.SelectSingleNode(xmlHeaderNodes + "CommonLanguageRuntimeVersion");
            if (xmlNode != null)
                images2PDFListHeader.commonLanguageRuntimeVersion = Tools.Tools.GetVersionValue(xmlNode.InnerText, images2PDFListHeader.commonLanguageRuntimeVersion);

            xmlNode = xmlDoc.SelectSingleNode(xmlHeaderNodes + "AssemblyVersion");
            if (xmlNode != null)
                images2PDFListHeader.assemblyVersion = Tools.Tools.GetVersionValue(xmlNode.InnerText, images2PDFListHeader.assemblyVersion);

            return images2PDFListHeader;
        }

        /// <summary>
        /// Saves an Images2PDF file
        /// </summary>
        /// <param name="fileName">The output file name</param>
        /// <param name="images">The Images2PDF image list</param>
        public void Save(string fileName, List<Image> images)
        {
            // The writer creates or overwrites the file before the try starts. If a later write
            // throws, the finally block still closes the writer, and whatever was written so far
            // stays in the file.
            XmlTextWriter xmlFile = new XmlTextWriter(fileName, Encoding.UTF8);
            try
            {
                xmlFile.Formatting = Formatting.Indented;
                xmlFile.WriteStartDocument();
                xmlFile.WriteStartElement("Images2PDFList");

                xmlFile.WriteStartElement("Header");
                xmlFile.WriteElementString("CreateDate", images2PDFListHeader.createDate.ToString(this.dateTimeFormat));
                // Versions and enum fields are written with ToString, giving dotted version
                // numbers and member names, which LoadHeader and LoadImages hand to the matching
                // helper to read back.
                xmlFile.WriteElementString("Images2PDFListVersion", images2PDFListHeader.images2PDFListVersion.ToString());
                xmlFile.WriteElementString("PlatformID", images2PDFListHeader.platformID.ToString());
                xmlFile.WriteElementString("OperatingSystemVersion", images2PDFListHeader.operatingSystemVersion.ToString());
                xmlFile.WriteElementString("ServicePack", images2PDFListHeader.servicePack.ToString());
                xmlFile.WriteElementString("CommonLanguageRuntimeVersion", images2PDFListHeader.commonLanguageRuntimeVersion.ToString());
                xmlFile.WriteElementString("AssemblyVersion", images2PDFListHeader.assemblyVersion.ToString());
                xmlFile.WriteEndElement();

                xmlFile.WriteStartElement("Data");
                foreach (Image image in images)
                {
                    xmlFile.WriteStartElement("Image");
                    xmlFile.WriteStartElement("Borders");
                    // Border values and other numbers are written with ToString, which uses the
                    // current culture. A decimal border such as 12.5 can therefore be written with
                    // a comma, depending on the machine's settings.
                    xmlFile.WriteElementString("Bottom", image.borders.bottom.ToString());
                    xmlFile.WriteElementString("Left", image.borders.left.ToString());
                    xmlFile.WriteElementString("Right", image.borders.right.ToString());
                    xmlFile.WriteElementString("Top", image.borders.top.ToString());
                    xmlFile.WriteEndElement();
                    // ColorTranslator.ToHtml drops the alpha channel, so the default white is
                    // written as #FFFFFF.
                    xmlFile.WriteElementString("BackgroundColor", System.Drawing.ColorTranslator.ToHtml(image.backgroundColor));
                    xmlFile.WriteElementString("CutLines", image.cutLines.ToString());
                    // FileName holds the path as stored. When a list is opened where that path
                    // does not exist, Import counts the entry as not found.
                    xmlFile.WriteElementString("FileName", image.fileName.ToString());
                    xmlFile.WriteElementString("FileSize", image.fileSize.ToString());
                    xmlFile.WriteElementString("FrameIndex", image.frameIndex.ToString());
                    xmlFile.WriteElementString("FramesCount", image.framesCount.ToString());
                    xmlFile.WriteElementString("Height", image.height.ToString());
                    // Booleans are written as True or False.
                    xmlFile.WriteElementString("IsChecked", image.isChecked.ToString());
                    xmlFile.WriteElementString("PaperOrientation", image.paperOrientation.ToString());
                    xmlFile.WriteElementString("PaperSize", image.paperSize.ToString());
                    xmlFile.WriteElementString("Rotation", image.rotation.ToString());
                    xmlFile.WriteElementString("UseBorders", image.useBorders.ToString());
                    xmlFile.WriteElementString("Width", image.width.ToString());
                    xmlFile.WriteEndElement();
                }
                // Closes Data and then the root element. Flush pushes buffered output before Close
                // runs in the finally block.
                xmlFile.WriteEndElement();
                xmlFile.WriteEndElement();
                xmlFile.Flush();
            }
            finally
            {
                // The writer is closed even when a write throws, so the file is not left open.
                xmlFile.Close();
            }
        }
    }
}
