namespace Valbetro.PPTshare.Desktop.Data
{
	/// <summary>
	/// Marks a slide that can be dragged into the slideshow.
	/// </summary>
	public interface IDragDropSlide
	{
	}
}
