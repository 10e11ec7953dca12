/*
 * Holds one source file's name, byte size and frame; the export sums fileSize over distinct files.
 */
namespace taldario.Images2PDF
{
	class ImageDataObject
	{
		public string fileName = "";
		public long fileSize;
		public int frameIndex;

		public ImageDataObject(string fileName, long fileSize, int frameIndex)
		{
			this.fileName = fileName;
			this.fileSize = fileSize;
			this.frameIndex = frameIndex;
		}
	}
}
