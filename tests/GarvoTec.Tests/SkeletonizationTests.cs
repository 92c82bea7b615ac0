/*
 * Checks the skeletonization on 60 by 60 images drawn in code, where 0 bytes are the shape and 255
 * the background. DrawShape paints a T with an optional stub. Segments runs RetrieveSkeleton on
 * the pinned pixels and turns its endpoint arrays into row and column pairs. EndsIn tests whether
 * any segment end lies in a rectangle. The tests vary pruning and areaIgnore to see which branches
 * and regions remain, and a square ring checks how a closed loop comes back.
 */
using System.Collections.Generic;
using GarvoTecSkeletonization;
using Xunit;

namespace GarvoTec.Tests
{
    public class SkeletonizationTests
    {
        /// <summary>
        /// Width and height of every test image; Segments also uses it to turn the skeleton's Y
        /// back into an image row.
        /// </summary>
        const int Size = 60;

        //A T of 5 pixel wide bars, a 9 pixel blob apart, and a stub on the stem's right side at rows 35 to 37.
        static byte[] DrawShape(bool withStub)
        {
            byte[] image = new byte[Size * Size];
            for (int i = 0; i < image.Length; i++)
            {
                int row = i / Size, column = i % Size;
                bool bar = row >= 10 && row <= 14 && column >= 5 && column <= 54;
                bool stem = column >= 28 && column <= 32 && row >= 10 && row <= 54;
                bool stub = withStub && row >= 35 && row <= 37 && column > 32 && column <= 42;
                bool blob = row >= 50 && row <= 52 && column >= 5 && column <= 7;
                image[i] = (byte)(bar || stem || stub || blob ? 0 : 255);
            }
            return image;
        }

        static unsafe List<int[]> Segments(byte[] image, int pruning, int areaIgnore)
        {
            Skeleton skeleton;
            // The image stays pinned only for the call, because RetrieveSkeleton reads it through
            // a raw pointer.
            fixed (byte* pixels = image)
            {
                skeleton = new Skeletonization().RetrieveSkeleton(pixels, Size, Size, pruning, areaIgnore);
            }
            if (skeleton == null)
            {
                return null;
            }
            List<int[]> segments = new List<int[]>();
            // Reading stops at the first entry whose four coordinates sum to zero or less; a p1Y
            // of 0 becomes row 59.
            for (int i = 0; skeleton.p1X[i] + skeleton.p1Y[i] + skeleton.p2X[i] + skeleton.p2Y[i] > 0; i++)
            {
                //Back to row and column of the image.
                segments.Add(new int[] { Size - 1 - skeleton.p1Y[i], skeleton.p1X[i], Size - 1 - skeleton.p2Y[i], skeleton.p2X[i] });
            }
            return segments;
        }

        static bool EndsIn(List<int[]> segments, int top, int left, int bottom, int right)
        {
            // Bounds are inclusive, and either end of a segment counts.
            return segments.Exists(s => (s[0] >= top && s[0] <= bottom && s[1] >= left && s[1] <= right)
                || (s[2] >= top && s[2] <= bottom && s[3] >= left && s[3] <= right));
        }

        [Fact]
        public void SegmentsFollowTheArmsAndSkipSmallRegions()
        {
            List<int[]> segments = Segments(DrawShape(false), 20, 10);

            Assert.Equal(3, segments.Count);
            Assert.True(EndsIn(segments, 10, 5, 14, 12), "left arm");
            Assert.True(EndsIn(segments, 10, 47, 14, 54), "right arm");
            Assert.True(EndsIn(segments, 47, 28, 54, 32), "stem");
            Assert.True(EndsIn(segments, 10, 28, 14, 32), "junction");
            // The blob is 3 by 3, so its 9 pixels fall under areaIgnore 10.
            Assert.False(EndsIn(segments, 49, 4, 53, 8), "blob under areaIgnore");
            // No segment may start and end on the same pixel.
            Assert.All(segments, s => Assert.False(s[0] == s[2] && s[1] == s[3]));
            // The T covers 250 + 225 - 25 = 450 pixels, so with areaIgnore 1000 nothing is left
            // and null is expected.
            Assert.Null(Segments(DrawShape(false), 20, 1000));
        }

        [Fact]
        public void PruningRemovesOnlySpursShorterThanItsValue()
        {
            // The stub reaches 10 columns past the stem, so pruning 5 keeps it and pruning 20
            // removes it.
            Assert.True(EndsIn(Segments(DrawShape(true), 5, 10), 34, 36, 38, 42), "short spur kept with small pruning");
            List<int[]> pruned = Segments(DrawShape(true), 20, 10);
            Assert.False(EndsIn(pruned, 34, 36, 38, 42), "short spur gone with large pruning");
            Assert.Equal(3, pruned.Count);
        }

        [Fact]
        public void ClosedLoopIsSplitInTwo()
        {
            byte[] ring = new byte[Size * Size];
            for (int i = 0; i < ring.Length; i++)
            {
                int row = i / Size, column = i % Size;
                bool outer = row >= 10 && row <= 49 && column >= 10 && column <= 49;
                bool inner = row >= 15 && row <= 44 && column >= 15 && column <= 44;
                ring[i] = (byte)(outer && !inner ? 0 : 255);
            }

            List<int[]> segments = Segments(ring, 20, 10);

            Assert.Equal(2, segments.Count);
            // The second segment is the first with its ends swapped, so the ring comes back as two
            // paths between the same two points.
            Assert.Equal(new int[] { segments[0][2], segments[0][3], segments[0][0], segments[0][1] }, segments[1]);
            // The Manhattan distance between those points must exceed 20, so the split cannot fall
            // on two neighbouring pixels.
            Assert.True(System.Math.Abs(segments[0][0] - segments[0][2]) + System.Math.Abs(segments[0][1] - segments[0][3]) > 20);
        }
    }
}
