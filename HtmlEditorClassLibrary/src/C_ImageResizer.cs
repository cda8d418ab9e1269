using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace HtmlEditorClassLibrary
{
    /// <summary>
    /// Scales and crops images for display. The scaled modes keep the aspect ratio; None and ToSize
    /// stretch to the exact size given.
    /// </summary>
    public static class C_ImageResizer
    {
        public enum TResizeMode
        {
            /// <summary>
            /// Kein Resizing, es gelten die Width- und Height-Parameter
            /// </summary>
            None,

            /// <summary>
            /// Auf die angegebene Größe im Width- und Height-Parameter
            /// ohne Ecken abschneiden
            /// </summary>
            ToSize,

            /// <summary>
            /// Ins Rechteck einpassen,
            /// d. h. die Height- und Width-Parameter sind die max-Werte der resizeten Grafik
            /// </summary>
            Inside,

            /// <summary>
            /// Der Width-Parameter ist der max-Wert der resizeten Grafik
            /// </summary>
            MaxWidth,

            /// <summary>
            /// Der Height-Parameter ist der max-Wert der resizeten Grafik
            /// </summary>
            MaxHeight
        }



        /// <summary>
        /// Overload without cropping: the whole image is the source.
        /// </summary>
        public static System.Drawing.Image ResizeImage(
            System.Drawing.Image image,
            int maxWidth,
            int maxHeight,
            TResizeMode resizeMode = TResizeMode.Inside)
        {
            return ResizeImage(image, maxWidth, maxHeight, Rectangle.Empty, resizeMode);
        }

        /// <summary>
        /// Resized ein Image und behält dabei das Seitenverhältnis bei.
        /// </summary>
        /// <param name="resizeMode">Wähle einen der möglichen TResizeMode</param>
        public static System.Drawing.Image ResizeImage(
            System.Drawing.Image image,
            int maxWidth,
            int maxHeight,
            Rectangle cropRect,
            TResizeMode resizeMode = TResizeMode.Inside)
        {
            return ResizeImageInto(image, maxWidth, maxHeight, cropRect, resizeMode);
        }
        
        public static System.Drawing.Image ResizeImageInto(
            Image image, 
            int maxWidth, 
            int maxHeight,
            TResizeMode resizeMode = TResizeMode.Inside)
        {
            return ResizeImageInto(image, maxWidth, maxHeight, Rectangle.Empty, resizeMode);
        }

        public static System.Drawing.Image ResizeImageInto(
            Image image, 
            int maxWidth, 
            int maxHeight,
            Rectangle cropRect,
            TResizeMode resizeMode = TResizeMode.Inside)
        {
            // A null image, an empty source area or a non-positive target size returns null
            // instead of throwing, so callers must check for null.
            if (image == null)
                return null;

            int sourceWidth = image.Width;
            int sourceHeight = image.Height;

            // When a crop rectangle is given, its size replaces the image size, so scaling is
            // based on the cropped area only.
            if (cropRect != Rectangle.Empty)
            {
                sourceWidth = cropRect.Width;
                sourceHeight = cropRect.Height;
            }

            if (sourceWidth <= 0 | sourceHeight <= 0)
                return null;

            if (maxWidth <= 0 | maxHeight <= 0)
                return null;

            // The first thing we must do is to calculate ratio'ed width and height
            // of the output image
            // I've used a double type because the Math.Min() methods below would
            // only accept double type as arguments
            double dScaleWidth = (double)maxWidth / (double)sourceWidth;
            // Example: an 800x600 source into 400x400 gives a width scale of 0.5 and a height
            // scale of about 0.667.
            double dScaleHeight = (double)maxHeight / (double)sourceHeight;
           
            // Then initialize the destination scale facor variable to 1, this value
            // will be the one we'll keep to build our new image
            double dScaleFactor = 1;

            switch (resizeMode)
            {
                // The smaller factor keeps both sides within bounds: 800x600 into 400x400 uses 0.5
                // and gives 400x300. A factor above 1 enlarges small images.
                case TResizeMode.Inside:
                    // The next lines will determine if the image is "portrait" or
                    // "landscape" and then will use the smaller scale factor as the 
                    // destination scale factor to build the image
                    // Actually, if the width ratio is smaller than the height ratio,
                    // then the image format is landscape, otherwise it is portrait
                    dScaleFactor = Math.Min(dScaleWidth, dScaleHeight);
                    break;

                // Only the width is bounded, so the height may exceed maxHeight. For example,
                // 800x1200 with maxWidth 400 gives 400x600.
                case TResizeMode.MaxWidth:
                    dScaleFactor = dScaleWidth;
                    break;

                case TResizeMode.MaxHeight:
                    dScaleFactor = dScaleHeight;
                    break;
            }

            // Now that we have our scale factor, we can create our new image at the
            // right image size
            int iDestAxisX = maxWidth;
            // None has no case in the switch below, so like ToSize it keeps exactly maxWidth x
            // maxHeight and stretches the image.
            int iDestAxisY = maxHeight;

            switch (resizeMode)
            {
                case TResizeMode.ToSize:
                    iDestAxisX = maxWidth;
                    iDestAxisY = maxHeight;
                    break;

                case TResizeMode.Inside:
                    // The cast truncates. A side below one pixel becomes 0, as with 1000x1 into
                    // 10x10, and new Bitmap then throws.
                    iDestAxisX = (int)(sourceWidth * dScaleFactor);
                    iDestAxisY = (int)(sourceHeight * dScaleFactor);
                    break;

                case TResizeMode.MaxWidth:
                    iDestAxisX = (int)(sourceWidth * dScaleFactor);
                    iDestAxisY = (int)(sourceHeight * dScaleFactor);
                    break;

                case TResizeMode.MaxHeight:
                    iDestAxisX = (int)(sourceWidth * dScaleFactor);
                    iDestAxisY = (int)(sourceHeight * dScaleFactor);
                    break;
            }

            // This is a new bitmap owned by the caller. Unlike Crop and FitToPictureBox, this
            // method leaves the input image undisposed.
            Image returnToCaller = new Bitmap(iDestAxisX, iDestAxisY);

            using (System.Drawing.Graphics grPhoto = System.Drawing.Graphics.FromImage(returnToCaller))
            {
                grPhoto.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                grPhoto.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

                System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(0, 0, iDestAxisX, iDestAxisY);
                System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle(0, 0, sourceWidth, sourceHeight);

                if (cropRect != Rectangle.Empty)
                {
                    // Only the crop area is read, and it is stretched into destRect.
                    sourceRect = cropRect;
                }

                grPhoto.DrawImage(image, destRect, sourceRect, System.Drawing.GraphicsUnit.Pixel);
            }

            return returnToCaller;
        }

        /// <summary>
        /// Throws if the image is not a Bitmap. Clone throws if the selection lies outside the
        /// bitmap. The input image is disposed, so the caller must switch to the returned one.
        /// </summary>
        public static System.Drawing.Image Crop(this System.Drawing.Image image, System.Drawing.Rectangle selection)
        {

            Bitmap bmp = image as Bitmap;
            if (bmp == null)
                throw new ArgumentException("No valid bitmap");

            // The copy must be made before the source is disposed below.
            Bitmap cropBmp = bmp.Clone(selection, bmp.PixelFormat);

            image.Dispose();

            return cropBmp;
        }
        
        public static System.Drawing.Image FitToPictureBox(this System.Drawing.Image image, PictureBox picBox)
        {
            Bitmap bm = null;

            double dx = (double)image.Width / (double)picBox.Width;
            double dy = (double)image.Height / (double)picBox.Height;

            // The larger ratio makes both sides fit. For example, 1000x500 into a 200x200 box
            // gives dx 5 and dy 2.5, so d is 5 and the result is 200x100. A smaller image is
            // enlarged the same way.
            double d = (dx < dy) ? dy : dx;

            bm = new Bitmap((int)(image.Width / d), (int)(image.Height / d));
            // Copies the source DPI so that the new bitmap keeps the same resolution.
            bm.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            Graphics gr = System.Drawing.Graphics.FromImage(bm);
            gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            gr.DrawImage(image, new Rectangle(0, 0, bm.Width, bm.Height), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
            gr.Dispose();

            // The input is disposed, so afterwards only the returned bitmap may be used.
            image.Dispose();

            return bm;
            
        }

    }
}
