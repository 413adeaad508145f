namespace Valbetro.PPTshare.Desktop.Data
{
	/// <summary>
	/// A template (.pot) of the library: a PPTs row with IsTemplate true, kept in the Templates folder.
	/// </summary>
	public class POT : PPT
	{
		public POT(PPTshareLibrary Library) : base(Library)
		{
		}

		protected override bool IsTemplate
		{
			get { return true; }
		}
	}
}
