/*
 * Plays an animated GIF inside a WPF Viewbox. A System.Drawing Bitmap decodes the frames, and each
 * frame is copied into a WriteableBitmap. ImageAnimator signals frame changes on its own thread.
 * OnFrameChanged advances the frame under a lock on the bitmap, then queues Render on the
 * WriteableBitmap's dispatcher, which copies the pixels. The constructor draws the first frame and
 * starts the animation. LoadGif must be called to put the image into the visual tree, and Dispose
 * stops the animation and releases the bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.GifControl
{
    public sealed class GifAnimationBitmap : Viewbox
    {
        #region Data Member
        private bool disposed;
        /// <summary>
        /// Render is stored once as a delegate, so every frame's BeginInvoke reuses it.
        /// </summary>
        private Action action;
        private Bitmap bitmap;
        /// <summary>
        /// Reused by every Render call as the target of LockBits.
        /// </summary>
        private BitmapData bitmapData;
        private System.Drawing.Rectangle rect;
        private System.Windows.Int32Rect sourceRect;
        private System.Drawing.Imaging.PixelFormat pixelFormat;
        private int bufferSize;
        private int bufferStride;
        private WriteableBitmap writeableBitmap;
        private System.Windows.Controls.Image gifCanvasImage;
        private Canvas canvas;
        /// <summary>
        /// Wraps the image in a Canvas sized to the GIF's pixel dimensions, so the Viewbox scales
        /// the whole frame. Until this is called, the control has no child and shows nothing.
        /// </summary>
        public void LoadGif()
        {
            gifCanvasImage = new System.Windows.Controls.Image();
            gifCanvasImage.Source = writeableBitmap;
            canvas = new Canvas();
            canvas.Children.Add(this.gifCanvasImage);
            canvas.Height = rect.Height;
            canvas.Width = rect.Width;
            this.Child = canvas;
        }
        #endregion

        public GifAnimationBitmap(MemoryStream memoryStream)
        {
            action = Render;
            try
            {
                bitmap = new Bitmap(memoryStream);
            }
            catch (Exception)
            {
                // Any decoding failure surfaces as this generic exception, and the original
                // exception is not attached.
                throw new Exception(@"Unable to parse Gif file format.");
            }
             
            bitmapData = new BitmapData();
            rect = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
            sourceRect = new System.Windows.Int32Rect(0, 0, rect.Width, rect.Height);
            pixelFormat = bitmap.PixelFormat;
            System.Windows.Media.PixelFormat bitmapSourcePixelFormat = GetBitmapSourcePixelFormat(pixelFormat);
            System.Windows.Media.Imaging.BitmapPalette bitmapSourcePalette = GetBitmapSourcePalette(bitmapSourcePixelFormat);
            // Indexed formats get a built-in palette first, because the WriteableBitmap needs one.
            // The GIF's own colours replace it when the bitmap has palette entries.
            System.Drawing.Color[] paletteEntries = bitmap.Palette.Entries;
            if (bitmapSourcePalette != null && paletteEntries.Length > 0)
            {
                bitmapSourcePalette = new BitmapPalette(Array.ConvertAll(paletteEntries, c => System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B)));
            }
            writeableBitmap = new WriteableBitmap(rect.Width, rect.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution, bitmapSourcePixelFormat, bitmapSourcePalette);
            bufferStride = writeableBitmap.BackBufferStride;
            // Total bytes copied per frame: back-buffer stride times height.
            bufferSize = bufferStride * rect.Height;

            // Draws the first frame before animation starts, so the image is not blank while it
            // waits for the first tick.
            Render();
            Start();
        }

        /// <summary>
        /// Finalizer path: stops the animation but does not dispose the Bitmap.
        /// </summary>
        ~GifAnimationBitmap()
        {
            Dispose(false);
        }

        public void Start()
        {
            // Single-frame images are not registered, so they keep only the frame drawn in the
            // constructor.
            if (ImageAnimator.CanAnimate(bitmap))
            {
                ImageAnimator.Animate(bitmap, OnFrameChanged);
            }
        }

        public void Stop()
        {
            ImageAnimator.StopAnimate(bitmap, OnFrameChanged);
        }

        /// <summary>
        /// Runs on the dispatcher thread. It takes the same lock as OnFrameChanged, so the frame
        /// cannot advance while the pixels are read. The lock is released in finally even if
        /// LockBits or WritePixels throws.
        /// </summary>
        private void Render()
        {
            if (bitmap != null)
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(bitmap, ref lockTaken);
                    bitmap.LockBits(rect, ImageLockMode.ReadOnly, pixelFormat, bitmapData);
                    writeableBitmap.WritePixels(sourceRect, bitmapData.Scan0, bufferSize, bufferStride);
                    bitmap.UnlockBits(bitmapData);
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(bitmap);
                    }
                }
            }
        }

        /// <summary>
        /// Called on ImageAnimator's thread, not the UI thread. It only advances the frame there
        /// and leaves the WriteableBitmap write to the dispatcher.
        /// </summary>
        private void OnFrameChanged(object sender, EventArgs e)
        {
            lock (bitmap)
            {
                ImageAnimator.UpdateFrames(bitmap);
            }
            writeableBitmap.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Maps GDI+ pixel formats to WPF ones of the same memory layout, for example
        /// Format32bppArgb to Bgra32. Any other format throws.
        /// </summary>
        private static System.Windows.Media.PixelFormat GetBitmapSourcePixelFormat(PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case PixelFormat.Format16bppRgb555:
                    return PixelFormats.Bgr555;
                case PixelFormat.Format16bppRgb565:
                    return PixelFormats.Bgr565;
                case PixelFormat.Format24bppRgb:
                    return PixelFormats.Bgr24;
                case PixelFormat.Format32bppRgb:
                    return PixelFormats.Bgr32;
                case PixelFormat.Format1bppIndexed:
                    return PixelFormats.Indexed1;
                case PixelFormat.Format4bppIndexed:
                    return PixelFormats.Indexed4;
                case PixelFormat.Format8bppIndexed:
                    return PixelFormats.Indexed8;
                case PixelFormat.Format16bppGrayScale:
                    return PixelFormats.Gray16;
                case PixelFormat.Format32bppArgb:
                    return PixelFormats.Bgra32;
                case PixelFormat.Format64bppArgb:
                    return PixelFormats.Rgba64;
                case PixelFormat.Format48bppRgb:
                    return PixelFormats.Rgb48;
                case PixelFormat.Format32bppPArgb:
                    return PixelFormats.Pbgra32;
                case PixelFormat.Format64bppPArgb:
                    return PixelFormats.Prgba64;
            }

            throw new ArgumentOutOfRangeException("bitmapPixelFormat", pixelFormat, @"Unsupported pixel format.");
        }

        /// <summary>
        /// Only the three indexed formats get a non-null palette. Every other format returns null.
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapPalette GetBitmapSourcePalette(System.Windows.Media.PixelFormat pixelFormat)
        {
            if (pixelFormat == PixelFormats.Indexed1)
            {
                return BitmapPalettes.BlackAndWhite;
            }
            if (pixelFormat == PixelFormats.Indexed4)
            {
                return BitmapPalettes.Gray16;
            }
            if (pixelFormat == PixelFormats.Indexed8)
            {
                return BitmapPalettes.Gray256;
            }
                return null;
        }

        /// <summary>
        /// Lets the control be used wherever a BitmapSource is expected. It gives null after
        /// Dispose, because Dispose clears writeableBitmap.
        /// </summary>
        public static implicit operator BitmapSource(GifAnimationBitmap animateBitmap)
        {
            return animateBitmap != null ? animateBitmap.writeableBitmap : null;
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing. Stop runs on both paths, but the
        /// Bitmap is disposed only on the Dispose() path.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                Stop();

                if (disposing && bitmap != null)
                {
                    bitmap.Dispose();
                    bitmap = null;
                }

                bitmapData = null;
                writeableBitmap = null;

                disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
