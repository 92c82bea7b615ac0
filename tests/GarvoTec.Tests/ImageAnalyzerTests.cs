using System.Collections.Generic;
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
                    data.Add((ushort)(distance2 <= 400 ? 1000 + 2 * (column - 100 + 20) : 1500));
                }
            }
            HandImageExtractor extractor = new HandImageExtractor(new DepthImage(200, 200, 10000, data), new Point3D(100, 100, 1000), 10000);

            DepthImage region = extractor.GetHandImageRegion();
            DepthImage hand = extractor.GetExtractedHandImage();

            //70000 / 1000 = 70 pixels around the hand point.
            Assert.Equal(141, hand.Width);
            Assert.Equal(1040, hand.GetDistanceAt(70, 70));
            Assert.Equal(1000, hand.GetDistanceAt(70, 50));
            Assert.Equal(1080, hand.GetDistanceAt(70, 90));
            Assert.Equal(0, hand.GetDistanceAt(70, 95));
            Assert.Equal(1500, region.GetDistanceAt(70, 95));
            Assert.Equal(new System.Drawing.RectangleF(30, 30, 140, 140), extractor.GetHandImageSize());
        }
    }
}
