using System.IO;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace NorleZo.SecureTower.ISFViewerPlugin
{
    /// <summary>
    /// Draws ink in Ink Serialized Format (*.isf) as a picture, through WPF's own ink classes.
    /// </summary>
    public class ISFToPNG
    {
        private StrokeCollection _strokes = new StrokeCollection();

        public void OpenInkAsISF(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
                _strokes = new StrokeCollection(stream);
        }

        public void OpenInkAsISFFromString(byte[] data)
        {
            using (var stream = new MemoryStream(data))
                _strokes = new StrokeCollection(stream);
        }

        /// <summary>
        /// The ink on the background given (white when null), as large as the ink itself; null
        /// when there is no ink.
        /// </summary>
        public BitmapSource ConvertInkAsBitmap(Brush background)
        {
            if (_strokes.Count == 0)
                return null;

            Rect bounds = _strokes.GetBounds();
            var visual = new DrawingVisual();
            using (DrawingContext drawingContext = visual.RenderOpen())
            {
                drawingContext.PushTransform(new TranslateTransform(-bounds.X, -bounds.Y));
                drawingContext.DrawRectangle(background ?? Brushes.White, null, bounds);
                _strokes.Draw(drawingContext);
            }

            var bitmap = new RenderTargetBitmap((int)bounds.Width + 1, (int)bounds.Height + 1, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            return bitmap;
        }

        /// <summary>
        /// Writes the picture of the ink as a PNG file; nothing is written when there is no ink.
        /// </summary>
        public void SaveInkAsBitmap(Brush background, string fileName)
        {
            BitmapSource bitmap = ConvertInkAsBitmap(background);
            if (bitmap == null)
                return;

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (FileStream stream = File.Create(fileName))
                encoder.Save(stream);
        }
    }
}
