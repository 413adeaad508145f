using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;

namespace Valbetro.PPTshare.Util
{
	public static class GraphicsHelper
	{
		/// <summary>
		/// Loads an image embedded in the assembly under its manifest resource name, e.g.
		/// "Valbetro.PPTshare.Desktop.Resources.PowerPointIcon.png".
		/// </summary>
		public static Image GetResourceImage(string ResourceName, Assembly ResourceAssembly)
		{
			using (Stream stream = ResourceAssembly.GetManifestResourceStream(ResourceName))
			{
				if (stream == null) throw new ArgumentException("No such resource: " + ResourceName, "ResourceName");
				using (Image image = Image.FromStream(stream))
				{
					// A copy, so the image does not depend on the resource stream staying open.
					return new Bitmap(image);
				}
			}
		}

		/// <summary>
		/// The image as PNG bytes (null for no image).
		/// </summary>
		public static byte[] ImageToByteArray(Image SourceImage)
		{
			if (SourceImage == null) return null;
			using (MemoryStream ms = new MemoryStream())
			{
				SourceImage.Save(ms, ImageFormat.Png);
				return ms.ToArray();
			}
		}
	}
}
