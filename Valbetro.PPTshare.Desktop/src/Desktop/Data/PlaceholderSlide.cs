namespace Valbetro.PPTshare.Desktop.Data
{
	/// <summary>
	/// The empty first slot of a slideshow, where slides are dropped; it has no source slide and is
	/// never written out.
	/// </summary>
	public class PlaceholderSlide : SlideshowSlide
	{
		public PlaceholderSlide(PPT Parent)
			: base(Parent)
		{
		}
	}
}
