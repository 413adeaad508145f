namespace Valbetro.PPTshare.Desktop.Data
{
	/// <summary>
	/// What dropping a dragged slide on the slideshow does: Add it from the library (a new slide's
	/// action), or Move it within the slideshow.
	/// </summary>
	public enum DragDropAction
	{
		Add,
		Move
	}
}
