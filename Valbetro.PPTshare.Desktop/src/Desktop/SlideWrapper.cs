using System;

using Valbetro.PPTshare.Desktop.Data;

namespace Valbetro.PPTshare.Desktop
{
	/// <summary>
	/// The data of a slide drag and drop: the slides being dragged.
	/// </summary>
	public class SlideWrapper
	{
		private Slide[] _payload;

		public Slide[] Payload
		{
			get { return _payload; }
			set { _payload = value; }
		}
	}
}
