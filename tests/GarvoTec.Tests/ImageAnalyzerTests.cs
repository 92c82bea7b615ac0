/*
 * Checks HandImageExtractor and the 2D depth renderings on small depth images built in code. The
 * first test traces where the hand region lies, which pixels the extractor keeps and how the
 * region is clipped at the image's edges; the second feeds depths from 0 to beyond the given
 * maximum through both DepthImage and ImageHelper and expects the same black pixels from each.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GarvoTec.ImageAnalyzer;
using GarvoTecCore;
using Xunit;

namespace GarvoTec.Tests
{
    public class ImageAnalyzerTests
    {
        [Fact]
        public void ExtractedHandDropsBackgroundAtAnotherDepth()
        {
            //A hand disk of radius 20 around (100, 100), its depth rising by 2 mm a pixel, before a wall at 1500 mm.
            List<ushort> data = new List<ushort>();
            for (int row = 0; row < 200; row++)
            {
                for (int column = 0; column < 200; column++)
                {
                    int distance2 = (row - 100) * (row - 100) + (column - 100) * (column - 100);
                    // Inside the disk, depth = 1000 + 2 * (column - 80): 1000 at column 80, 1040
                    // at column 100, 1080 at column 120.
                    data.Add((ushort)(distance2 <= 400 ? 1000 + 2 * (column - 100 + 20) : 1500));
                }
            }
            HandImageExtractor extractor = new HandImageExtractor(new DepthImage(200, 200, 10000, data), new Point3D(100, 100, 1000), 10000);

            DepthImage region = extractor.GetHandImageRegion();
            DepthImage hand = extractor.GetExtractedHandImage();

            //70000 / 1000 = 70 pixels around the hand point.
            Assert.Equal(141, hand.Width);
            // The second argument is the column here: with the region starting at 30, (70, 50) is
            // row 100, column 80, so 1000, and (70, 95) is column 125, outside the disk, so 0 in
            // the hand image but the wall's 1500 in the region.
            Assert.Equal(1040, hand.GetDistanceAt(70, 70));
            Assert.Equal(1000, hand.GetDistanceAt(70, 50));
            Assert.Equal(1080, hand.GetDistanceAt(70, 90));
            Assert.Equal(0, hand.GetDistanceAt(70, 95));
            Assert.Equal(1500, region.GetDistanceAt(70, 95));
            // The hand image is 70 + 1 + 70 = 141 pixels wide, while the box measures 140 from 30
            // to 170.
            Assert.Equal(new RectangleF(30, 30, 140, 140), extractor.GetHandImageSize());

            //Near the bottom right corner the region stops at the image's edges.
            DepthImage corner = new HandImageExtractor(new DepthImage(200, 200, 10000, data), new Point3D(180, 190, 1000), 10000).GetHandImageRegion();
            // Clipped at the edges: X = 180 gives columns 110 to 199, 90 in all, and Y = 190 gives
            // rows 120 to 199, 80 in all; the data holds exactly that many values.
            Assert.Equal(90, corner.Width);
            Assert.Equal(80, corner.Height);
            Assert.Equal(90 * 80, corner.ImageData.Count);
        }

        [Fact]
        public void HistogramImagesShowDepthsFromTheMaxOnAsNoReading()
        {
            // Three wide, row by row: pixel (1, 0) is 1000, (0, 1) is 10000, the maximum given,
            // and (1, 1) is 12000.
            ushort[] depths = { 0, 1000, 2000, 10000, 12000, 2000 };
            Bitmap image = new DepthImage(3, 2, 10000, new List<ushort>(depths)).Get2DImage(ImageTransferMode2D.OpenNIHistogram);
            Bitmap helperImage = ImageHelper.Get2DImage(Array.ConvertAll(depths, d => (ValueType)d), 3, 2, ImageTransferMode2D.OpenNIHistogram);

            foreach (Bitmap bitmap in new[] { image, helperImage })
            {
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(0, 1).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(1, 1).ToArgb());
                Assert.NotEqual(Color.Black.ToArgb(), bitmap.GetPixel(1, 0).ToArgb());
            }
        }
    }
}
