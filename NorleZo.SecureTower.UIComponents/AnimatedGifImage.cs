using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace NorleZo.SecureTower.UIComponents
{
    /// <summary>
    /// An Image that plays all frames of a GIF loaded from an address; any other picture is shown
    /// as by Image.
    /// </summary>
    public class AnimatedGifImage : Image
    {
        private readonly DispatcherTimer _frameTimer;
        private BitmapDecoder _decoder;
        private int _frameIndex;

        /// <summary>
        /// Overriding the Source metadata makes SourceChanged run for every Source set on this
        /// type.
        /// </summary>
        static AnimatedGifImage()
        {
            SourceProperty.OverrideMetadata(typeof(AnimatedGifImage), new FrameworkPropertyMetadata(SourceChanged));
        }

        public AnimatedGifImage()
        {
            // Every frame is shown for 100 ms.
            _frameTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            _frameTimer.Tick += (sender, e) =>
            {
                // Runs only while _decoder is set: the timer is started after it is assigned and
                // stopped before it is cleared.
                _frameIndex = (_frameIndex + 1) % _decoder.Frames.Count;
                InvalidateVisual();
            };
        }

        private static void SourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var image = (AnimatedGifImage)d;
            image._frameTimer.Stop();
            image._decoder = null;
            image._frameIndex = 0;

            // Only a BitmapImage with a UriSource can be decoded again; anything else is drawn by
            // Image.
            var bitmap = e.NewValue as BitmapImage;
            if (bitmap == null || bitmap.UriSource == null)
                return;

            // A relative address is resolved against the bitmap's BaseUri.
            Uri uri = bitmap.UriSource.IsAbsoluteUri ? bitmap.UriSource : new Uri(bitmap.BaseUri, bitmap.UriSource);
            BitmapDecoder decoder = BitmapDecoder.Create(uri, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            // Single-frame GIFs and other formats keep the plain Image rendering.
            if (decoder is GifBitmapDecoder && decoder.Frames.Count > 1)
            {
                image._decoder = decoder;
                image._frameTimer.Start();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (_decoder == null)
            {
                base.OnRender(drawingContext);
                return;
            }
            // The frame is stretched to the whole RenderSize.
            drawingContext.DrawImage(_decoder.Frames[_frameIndex], new Rect(RenderSize));
        }
    }
}
