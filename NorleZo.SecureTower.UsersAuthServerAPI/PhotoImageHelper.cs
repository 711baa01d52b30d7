/*
 * Converts between Base64 text and WPF images by way of PNG. Decoding turns the text into bytes
 * and returns the first PNG frame. Encoding writes one BitmapFrame as PNG and returns the bytes as
 * Base64.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
    public static class PhotoImageHelper
    {
        public static ImageSource ConvertDataToImage(string imageData)
        {
            try
            {
                byte[] imageBytes = Convert.FromBase64String(imageData);
                MemoryStream stream = new MemoryStream(imageBytes);

                // OnLoad reads all pixels while the decoder is being built, so the frame stays
                // usable without the stream. Bad Base64 or non-PNG bytes throw, and the catch
                // returns null.
                PngBitmapDecoder decoder = new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                return decoder.Frames[0];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string ConvertImageToData(ImageSource image)
        {
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            // Only a BitmapFrame passes the as-cast; any other ImageSource kind is added as null.
            encoder.Frames.Add(image as BitmapFrame);

            var stream = new MemoryStream();
            encoder.Save(stream);
            return Convert.ToBase64String(stream.ToArray());
        }
    }
}
