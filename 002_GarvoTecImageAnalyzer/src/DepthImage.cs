/*
 * Holds one depth frame as a flat row-major list of 16-bit values, indexed row * width + column,
 * with its size and a maximum depth. Three constructors fill the list from an existing list, a raw
 * unmanaged buffer or boxed values. The frame is then read pixel by pixel, or drawn as a 24-bit
 * bitmap, a byte mask or a framed 3-D byte array, where depth 0 is treated as a pixel with no
 * reading. The histogram mode ranks each depth by how many readings are at or nearer than it,
 * using a table that CalculateNIHistogram builds before the drawing loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using GarvoTecLogger;

namespace GarvoTec.ImageAnalyzer
{
    public class DepthImage
    {
        int width;
        int height;
        ushort maxDepth;
        /// <summary>
        /// Row-major depths: the pixel at (row, column) sits at row * width + column, so Count is
        /// expected to be width * height.
        /// </summary>
        List<ushort> imageData;

        public int Width { get { return width; } }
        public int Height { get { return height; } }
        public List<ushort> ImageData { get { return imageData; } }
        public ushort MaxDepth { get { return maxDepth; } }

        /// <summary>
        /// Keeps the caller's list itself rather than a copy, so later changes to that list show
        /// through this image.
        /// </summary>
        public DepthImage(int pWidth, int pHeight, ushort pMaxDepth, List<ushort> pImageData)
        {
            this.width = pWidth;
            this.height = pHeight;
            this.maxDepth = pMaxDepth;
            this.imageData = pImageData;
        }

        /// <summary>
        /// Copies width * height 16-bit values from unmanaged memory; the buffer must hold at least
        /// that many, because nothing checks its length.
        /// </summary>
        public unsafe DepthImage(int pWidth, int pHeight, ushort pMaxDepth, IntPtr pImagePointer)
        {
            this.width = pWidth;
            this.height = pHeight;
            this.maxDepth = pMaxDepth;

            int numberOfPoints = pWidth * pHeight;

            ushort* ptrDepth = (ushort*)pImagePointer.ToPointer();

            imageData = new List<ushort>(numberOfPoints);
            for (int loop = 0; loop < numberOfPoints; loop++)
            {
                imageData.Add(ptrDepth[loop]);
            }
        }

        /// <summary>
        /// Each boxed value goes through Convert.ToUInt16, which throws OverflowException below 0
        /// or above 65535, and the array must hold at least width * height items.
        /// </summary>
        public DepthImage(int pWidth, int pHeight, ushort pMaxDepth, ValueType[] pImageData)
        {
            this.width = pWidth;
            this.height = pHeight;
            this.maxDepth = pMaxDepth;

            this.imageData = new List<ushort>(pWidth * pHeight);
            for (int loop = 0; loop < pWidth * pHeight; loop++)
            {
                imageData.Add(Convert.ToUInt16(pImageData[loop]));
            }
        }

        /// <summary>
        /// Returns 0 both for coordinates outside the image and after any exception, which is
        /// logged, so callers cannot tell these apart from a pixel whose depth is 0.
        /// </summary>
        public ushort GetDistanceAt(int row, int column)
        {
            try
            {
                if (row >= 0 && column >= 0 && row < height && column < width)
                {
                    return imageData[row * width + column];
                }
            }
            catch (Exception e)
            {
                GarvoTecLogger.Log.Write("GarvoTec.ImageAnalyzer.DepthImage.GetDistanceAt", e.Message);
            }

            return 0;
        }
        
        /// <summary>
        /// Draws each depth as a 24-bit pixel: Monochrome paints depth 0 white and all others
        /// black, OpenNIHistogram paints grey levels from the cumulative histogram, and None splits
        /// the 16-bit value over green and red.
        /// </summary>
        public unsafe Bitmap Get2DImage(ImageTransferMode2D hMode)
        {
            int[] histogram = null;

            // The table has one bin per depth below maxDepth and must exist before the loop, which
            // looks it up by depth.
            if (hMode == ImageTransferMode2D.OpenNIHistogram)
            {
                histogram = new int[maxDepth];
                CalculateNIHistogram(width, height, imageData, ref histogram);
            }

            Bitmap image = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            var targetRect = new Rectangle(0, 0, width, height);
            var targetImageData = image.LockBits(targetRect, ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);

            // Rows are addressed through Stride rather than 3 * width because GDI+ may pad each
            // row; the three bytes of a pixel are blue, green, red.
            var targetImagePointer = (byte*)targetImageData.Scan0;

            for (int r = 0; r < height; r++)
            {
                for (int c = 0; c < width; c++)
                {
                    ushort sourceData = imageData[r * width + c];

                    if (hMode == ImageTransferMode2D.Monochrome)
                    {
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
                    else if (hMode == ImageTransferMode2D.OpenNIHistogram)
                    {
                        //Depths at or beyond maxDepth are shown as no reading.
                        if (sourceData >= maxDepth) sourceData = 0;
                        targetImagePointer[r * targetImageData.Stride + 3 * c] = (byte)histogram[sourceData];
                        targetImagePointer[r * targetImageData.Stride + 3 * c + 1] = (byte)histogram[sourceData];
                        targetImagePointer[r * targetImageData.Stride + 3 * c + 2] = (byte)histogram[sourceData];
                        
                    }
                    else if (hMode == ImageTransferMode2D.None)
                    {
                        // Example: depth 1000 (0x03E8) gives blue 0, green 232 and red 3.
                        targetImagePointer[r * targetImageData.Stride + 3 * c] = 0;
                        targetImagePointer[r * targetImageData.Stride + 3 * c + 1] = (byte)(sourceData);
                        targetImagePointer[r * targetImageData.Stride + 3 * c + 2] = (byte)(sourceData >> 8);
                    }
                }
            }
            // Unlocking commits the written bytes to the bitmap, so it has to happen before the
            // image is returned.
            image.UnlockBits(targetImageData);

            return image;
        }

        /// <summary>
        /// Same mask as Monochrome mode but one byte per pixel in row-major order: 255 for depth 0,
        /// 0 for anything else.
        /// </summary>
        public Byte[] Get2DImage()
        {
            Byte[] image = new byte[imageData.Count];

            for (int loop = 0; loop < imageData.Count; loop++)
            {
                if (imageData[loop] == 0)
                {
                    image[loop] = 255;
                }
                else
                {
                    image[loop] = 0;
                }
            }

            return image;
        }

        /// <summary>
        /// Builds a height × width × 1 mask whose outer two rows and columns are 0 and whose inner
        /// pixels are 255 for depth 0, else 0; width and height must be at least 2 or the border
        /// writes go out of range.
        /// </summary>
        internal Byte[,,] GetImage2dData()
        {
            Byte[,,] result = new byte[height, width, 1];

            for (int i = 0; i < height; i++)
            {
                result[i, 0, 0] = 0;
                result[i, 1, 0] = 0;
                result[i, width -1, 0] = 0;
                result[i, width - 2, 0] = 0;
            }

            for (int j = 0; j < width; j++)
            {
                result[0, j, 0] = 0;
                result[1, j, 0] = 0;
                result[height - 1, j, 0] = 0;
                result[height - 2, j, 0] = 0;
            }

            for (int i = 2; i < height - 2; i++)
            {
                for (int j = 2; j < width - 2; j++)
                {
                    result[i, j, 0] = (imageData[i * width + j] == 0) ? (byte)255 : (byte)0;
                }
            }

            return result;
        }

        /// <summary>
        /// Turns histogram into a lookup from depth to grey level: count each nonzero depth,
        /// accumulate, then map a cumulative count c to 256 * (1 - c / n). Example: depths 100,
        /// 100, 200, 300 give n = 4 and cumulative 2, 3, 4, so levels 128, 64 and 0; nearer pixels
        /// come out brighter.
        /// </summary>
        private void CalculateNIHistogram(int width, int height, List<ushort> imageData, ref int[] histogram)
        {
            for (int i = 0; i < histogram.Length; i++)
            {
                histogram[i] = 0;
            }

            int numberOfPoints = 0;

            for (int i = 0; i < height * width; i++)
            {
                try
                {
                    ushort depthValue = imageData[i];
                    if (depthValue != 0)
                    {
                        // A depth at or past histogram.Length throws here, and the empty catch
                        // skips that pixel without counting it.
                        histogram[depthValue]++;
                        numberOfPoints++;
                    }
                }
                catch (Exception)
                {
                }
            }

            for (int i = 1; i < histogram.Length; i++)
            {
                histogram[i] += histogram[i - 1];
            }

            if (numberOfPoints > 0)
            {
                // The loop starts at 1, so bin 0 keeps its count of 0 and depth-0 pixels draw
                // black.
                for (int i = 1; i < histogram.Length; i++)
                {
                    histogram[i] = (ushort)(256.0f * (1.0f - histogram[i] / (float)numberOfPoints));
                }
            }
        }
    }
}
