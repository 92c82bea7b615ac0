/*
 * Static helpers that produce 24-bit GDI+ bitmaps. CopySubImage crops a rectangle out of an
 * existing bitmap, while Get2DImage picks one of three renderers for a flat row-major array of
 * boxed depth values: a black-and-white mask, a raw split of each value into green and red bytes,
 * or grey levels from a cumulative depth histogram. Each renderer writes through LockBits and
 * steps rows by Stride, since GDI+ may pad each row.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace GarvoTec.ImageAnalyzer
{
    public static class ImageHelper
    {
        /// <summary>
        /// Copies the inclusive rectangle from start to end into a new bitmap of size end - start +
        /// 1. Returns null unless end lies strictly right of and below start, so a crop one pixel
        /// wide or high cannot be made.
        /// </summary>
        public static Bitmap CopySubImage(  Bitmap sourceImage,
                                            Point start,
                                            Point end)
        {
            if (end.X <= start.X || end.Y <= start.Y)
                return null;

            Bitmap targetImage = new Bitmap(end.X - start.X + 1,
                                                      end.Y - start.Y + 1,
                                                      PixelFormat.Format24bppRgb);
            var targetRect = new Rectangle(0, 0, targetImage.Width, targetImage.Height);
            var targetImageData = targetImage.LockBits(targetRect, ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            unsafe
            {
                var targetImagePointer = (byte*)targetImageData.Scan0;

                var sourceRect = new Rectangle(0, 0, sourceImage.Width, sourceImage.Height);
                var sourceImageData = sourceImage.LockBits(sourceRect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                var sourceImagePointer = (byte*)sourceImageData.Scan0;

                // Target row and column indices advance even when a source pixel is skipped, so a
                // rectangle hanging off the source keeps its place. Example: start (-2, 0) to end
                // (2, 1) gives a 5 × 2 target whose first two columns are never written.
                int r = start.Y;
                for (int rowIndex = 0; r <= end.Y; r++, rowIndex++)
                {
                    if (r < 0 || r >= sourceImage.Height)
                        continue;

                    int c = start.X;
                    for (int columnIndex = 0; c <= end.X; c++, columnIndex++)
                    {
                        if (c < 0 || c >= sourceImage.Width)
                            continue;

                        targetImagePointer[rowIndex * targetImageData.Stride + columnIndex * 3] = sourceImagePointer[r * sourceImageData.Stride + c * 3];
                        targetImagePointer[rowIndex * targetImageData.Stride + columnIndex * 3 + 1] = sourceImagePointer[r * sourceImageData.Stride + c * 3 + 1];
                        targetImagePointer[rowIndex * targetImageData.Stride + columnIndex * 3 + 2] = sourceImagePointer[r * sourceImageData.Stride + c * 3 + 2];
                    }
                }
                // Both locks must be released before either bitmap is used again; the source was
                // locked read-only, so its pixels are unchanged.
                targetImage.UnlockBits(targetImageData);
                sourceImage.UnlockBits(sourceImageData);
            }

            return targetImage;
        }

        /// <summary>
        /// A mode value outside the three named ones returns null.
        /// </summary>
        public static Bitmap Get2DImage(ValueType[] imageData, int width, int height, ImageTransferMode2D mode)
        {
            switch (mode)
            {
                case ImageTransferMode2D.Monochrome:
                    return GetMonochrome2DImage(imageData, width, height);
                case ImageTransferMode2D.None:
                    return GetSimple2DImage(imageData, width, height);
                case ImageTransferMode2D.OpenNIHistogram:
                    return GetHistogram2DImage(imageData, width, height);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Depth 0 becomes white and any other depth black. Each value goes through
        /// Convert.ToUInt16, so negatives or values above 65535 throw, and the array must hold
        /// width * height items.
        /// </summary>
        private static Bitmap GetMonochrome2DImage(ValueType[] imageData, int width, int height)
        {
            Bitmap image = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            var targetRect = new Rectangle(0, 0, width, height);
            var targetImageData = image.LockBits(targetRect, ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            unsafe
            {
                var targetImagePointer = (byte*)targetImageData.Scan0;

                for (int r = 0; r < height; r++)
                {
                    for (int c = 0; c < width; c++)
                    {
                        ushort sourceData = Convert.ToUInt16(imageData[r * width + c]);
                        if (sourceData == 0)
                        {
                            targetImagePointer[r * targetImageData.Stride + 3 * c] = 255;
                            targetImagePointer[r * targetImageData.Stride + 3 * c + 1] = 255;
                            targetImagePointer[r * targetImageData.Stride + 3 * c + 2] = 255;
                        }
                        else
                        {
                            targetImagePointer[r * targetImageData.Stride + 3 * c] = 0;
                            targetImagePointer[r * targetImageData.Stride + 3 * c + 1] = 0;
                            targetImagePointer[r * targetImageData.Stride + 3 * c + 2] = 0;
                        }
                    }
                }
                image.UnlockBits(targetImageData);
            }

            return image;
        }

        /// <summary>
        /// Blue is 0, green the low byte and red the high byte of the depth; depth 1000 (0x03E8)
        /// gives green 232 and red 3.
        /// </summary>
        private static Bitmap GetSimple2DImage(ValueType[] imageData, int width, int height)
        {
            Bitmap image = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            var targetRect = new Rectangle(0, 0, width, height);
            var targetImageData = image.LockBits(targetRect, ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            unsafe
            {
                var targetImagePointer = (byte*)targetImageData.Scan0;

                for (int r = 0; r < height; r++)
                {
                    for (int c = 0; c < width; c++)
                    {
                        ushort sourceData = Convert.ToUInt16(imageData[r * width + c]);
                        targetImagePointer[r * targetImageData.Stride + 3 * c] = 0;
                        targetImagePointer[r * targetImageData.Stride + 3 * c + 1] = (byte)(sourceData);
                        sourceData = (ushort)(sourceData >> 8);
                        targetImagePointer[r * targetImageData.Stride + 3 * c + 2] = (byte)(sourceData);
                    }
                }
                image.UnlockBits(targetImageData);
            }
            return image;
        }

        /// <summary>
        /// Maps depth to grey with a fixed 10000-bin cumulative histogram: a depth d is drawn at
        /// 256 * (1 - c / n), where c counts readings from 1 up to d and n all readings from 1 to
        /// 9999. Example: depths 100, 100, 200, 300 give 128, 64 and 0, so nearer pixels are
        /// brighter.
        /// </summary>
        private static Bitmap GetHistogram2DImage(ValueType[] imageData, int width, int height)
        {
            int maxColorValue = 10000;
            int[] histogram = new int[maxColorValue];

            int numberOfPoints = 0;

            for (int i = 0; i < maxColorValue; i++)
            {
                histogram[i] = 0;
            }

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int depthValue = Convert.ToInt32(imageData[y * width + x]);
                    // Zeros and depths of 10000 or more stay out of the counts; a negative value
                    // passes this test and would index before the array and throw.
                    if (depthValue != 0 && depthValue < maxColorValue)
                    {
                        histogram[depthValue]++;
                        numberOfPoints++;
                    }
                }
            }

            for (int i = 1; i < maxColorValue; i++)
            {
                histogram[i] += histogram[i - 1];
            }

            if (numberOfPoints > 0)
            {
                for (int i = 1; i < maxColorValue; i++)
                {
                    histogram[i] = (int)(256.0f * (1.0f - histogram[i] / (float)numberOfPoints));
                }
            }

            Bitmap image = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            var targetRect = new Rectangle(0, 0, width, height);
            var targetImageData = image.LockBits(targetRect, ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            unsafe
            {
                var targetImagePointer = (byte*)targetImageData.Scan0;

                for (int r = 0; r < height; r++)
                {
                    for (int c = 0; c < width; c++)
                    {
                        int depthValue = Convert.ToInt32(imageData[r * width + c]);
                        // Depths past the table draw black, and so does depth 0, because the
                        // normalising loop starts at 1 and bin 0 keeps its count of 0.
                        int imageValue = depthValue < maxColorValue ? histogram[depthValue] : 0;
                        targetImagePointer[r * targetImageData.Stride + 3 * c] = (byte)imageValue;
                        targetImagePointer[r * targetImageData.Stride + 3 * c + 1] = (byte)imageValue;
                        targetImagePointer[r * targetImageData.Stride + 3 * c + 2] = (byte)imageValue;
                    }
                }
                image.UnlockBits(targetImageData);
            }
            return image;
        }
    }        
}
