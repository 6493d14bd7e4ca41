/*
 * Turns a base64 string into a WPF image source for the previews.
 */
using BelteLor.Properties;
using System;

using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BelteLor.Utility
{
    class Converter
    {
		public static ImageSource Base64ToImage(string base64String)
		{
			// Convert Base64 String to byte[]

			byte[] imageBytes = Convert.FromBase64String(base64String);
			using (var ms = new MemoryStream(imageBytes, 0, imageBytes.Length))
			{
				BitmapImage image = new BitmapImage();
				image.BeginInit();
				// OnLoad reads the whole stream at EndInit, so the image stays usable after the
				// stream is disposed; invalid base64 throws before this point.
				image.CacheOption = BitmapCacheOption.OnLoad;
				image.StreamSource = ms;
				image.EndInit();
				return image;
			}
		}
		
	}
}
