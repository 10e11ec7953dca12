/*
 * Carries the export options from the dialog's Export handler to the background worker as one
 * object: JPEG handling, resize percentage, page display and document metadata.
 */
namespace taldario.Images2PDF
{
	public class ExportParameters
	{
		/// <summary>
		/// When true, JPEG sources are re-encoded at JPEGQuality; the dialog turns this off for
		/// resized images.
		/// </summary>
		private bool jpegReCompression;
		private int jpegQuality = 75;
		/// <summary>
		/// Percentage of the original pixel size, where 100 means no resizing. The dialog
		/// overwrites this default.
		/// </summary>
		private int reducedResolution = 50;
		private string author = "";
		private string keywords = "";
		private string subject = "";
		private string title = "";
		private PageLayout pageLayout;
		private PageMode pageMode;

		public bool JPEGReCompression
		{
			get { return jpegReCompression; }
			set { this.jpegReCompression = value; }
		}

		public int JPEGQuality
		{
			get { return jpegQuality; }
			set { this.jpegQuality = value; }
		}
		
		public int ReducedResolution
		{
			get { return reducedResolution; }
			set { this.reducedResolution = value; }
		}

		public string Author
		{
			get { return author; }
			set { this.author = value; }
		}

		public string Keywords
		{
			get { return keywords; }
			set { this.keywords = value; }
		}

		public string Subject
		{
			get { return subject; }
			set { this.subject = value; }
		}

		public string Title
		{
			get { return title; }
			set { this.title = value; }
		}

		public PageMode PageMode
		{
			get { return pageMode; }
			set { this.pageMode = value; }
		}

		public PageLayout PageLayout
		{
			get { return pageLayout; }
			set { this.pageLayout = value; }
		}
	}
}
