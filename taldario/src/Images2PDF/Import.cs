using System;
using System.Collections.Generic;
using taldario.Tools;
using taldario.DataStorage;
using taldario.DataStorage.Storage;
using System.Globalization;
using System.IO;
using System.Xml;

namespace taldario.Images2PDF
{
    /// <summary>
    /// Defines the import with callback events
    /// </summary>
    public class Import
    {
        /// <summary>
        /// Defines the method that will handle the import event
        /// </summary>
        public delegate void ImportEventHandler(object sender, ProgressEventArgs e);

        /// <summary>
        /// Defines the event, called to indicate the import progress
        /// </summary>
        public event ImportEventHandler importEventHandler;

        /// <summary>
        /// Creates a new import class with status callback events
        /// </summary>
        public Import()
        {
        }

        /// <summary>
        /// Sends an status event
        /// </summary>
        /// <param name="currentStep">The current progress step</param>
        /// <param name="maxSteps">The maximum number of steps</param>
        /// <param name="description">The description string</param>
        private void SendStatus(int currentStep, int maxSteps, string description)
        {
            if (importEventHandler != null)
                importEventHandler(this, new ProgressEventArgs(currentStep, maxSteps, description));
        }

        /// <summary>
        /// Loads an Images2PDF settings file
        /// </summary>
        /// <param name="fileName">The file name of the Images2PDF settings file</param>
        /// <param name="images2PDFSettings">The Images2PDF settings</param>
        /// <returns>Returns true if successful, other false</returns>
        public bool LoadImages2PDFSettingsFromFile(string fileName, out Images2PDFSettings images2PDFSettings)
        {
            IStorage images2PDFSettingsStorage = new XmlStorage();
            images2PDFSettings = new Images2PDFSettings(images2PDFSettingsStorage);
            return images2PDFSettings.LoadData(fileName);
        }

        /// <summary>
        /// Load the Images2PDF list file with version verification
        /// </summary>
        /// <param name="fileName">The file name of the Images2PDF list file</param>
        /// <param name="listVersion">The list version to be verified</param>
        /// <returns>Returns the generic list of images, null at failure</returns>
        public List<Image> LoadImagesList(string fileName, Version listVersion)
        {
            try
            {
                Images2PDFList images2PDFList = new Images2PDFList();
                Images2PDFListHeader images2PDFListHeader = images2PDFList.LoadHeader(fileName);

                //check Images2PDF list file version
                if (images2PDFListHeader.images2PDFListVersion.Major.ToString(CultureInfo.InvariantCulture) == "0")
                {
                    SendStatus(-2, 0, "This Images2PDF list file is not supported!");
                    return null;
                }
                // Only the major version must match, so minor changes stay compatible.
                if (images2PDFListHeader.images2PDFListVersion.Major != listVersion.Major)
                {
                    SendStatus(-2, 0, string.Format("This Images2PDF list file version {0} is not supported!", images2PDFListHeader.images2PDFListVersion));
                    return null;
                }

                //load Images2PDF list
                List<Image> newImages = images2PDFList.LoadImages(fileName);

                int errorFilesCount = 0;
                foreach (Image image in newImages)
                {
                    // Missing files stay in the returned list and are only counted for the
                    // warning.
                    if (File.Exists(image.fileName))
                    {
                        if (image.fileSize == 0)
                        {
                            FileInfo fileInfo = new FileInfo(image.fileName);
                            image.fileSize = fileInfo.Length;
                        }
                        // Size and frame data are read from the image again when the list has no
                        // usable values for them.
                        if (image.framesCount == 0 || image.height == 0 || image.width == 0)
                        {
                            int iWidth;
                            int iHeight;
                            int framesCount;
                            taldario.Tools.Tools.GetImageProperties(image.fileName, out iWidth, out iHeight, out framesCount);
                            image.framesCount = framesCount;
                            image.width = iWidth;
                            image.height = iHeight;
                        }
                    }
                    else
                    {
                        errorFilesCount += 1;
                    }
                }

                //controls for error
                if (errorFilesCount == 1)
                    SendStatus(-2, 0, "1 file not found!");
                else if (errorFilesCount > 1)
                    SendStatus(-2, 0, string.Format("{0} files not found!", errorFilesCount));
                if (newImages.Count == 0)
                    SendStatus(-2, 0, string.Format("No images imported  from \"{0}\"!", fileName));



                return newImages;
            }
            catch (XmlException)
            {
                SendStatus(-2, 0, string.Format("An error is occured during reading the Images2PDF list file \"{0}\"! Wrong file format!", fileName));
                return null;
            }
            catch (Exception ex)
            {
                SendStatus(-2, 0, string.Format("An error is occured during reading an Images2PDF list file!\n{0}\n{1}\n{2}", ex.Message, ex.GetType(), ex.StackTrace));
                return null;
            }
        }
    }
}
