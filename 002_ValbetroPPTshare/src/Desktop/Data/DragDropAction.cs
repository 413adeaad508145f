namespace Valbetro.PPTshare.Desktop.Data
{
	/// <summary>
	/// What dropping a dragged slide on the slideshow does: Move it within the slideshow, or Add it
	/// from the library.
	/// </summary>
	public enum DragDropAction
	{
		Move,
		Add
	}
}
