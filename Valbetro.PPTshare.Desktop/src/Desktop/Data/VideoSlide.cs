namespace Valbetro.PPTshare.Desktop.Data
{
	/// <summary>
	/// A video file used as a slide of a slideshow (it becomes a title slide holding the video).
	/// </summary>
	public class VideoSlide : Slide
	{
		private string _videoFilename;

		public VideoSlide()
		{
		}

		/// <summary>The video file's full path.</summary>
		public string VideoFilename
		{
			get { return _videoFilename; }
			set { _videoFilename = value; }
		}
	}
}
