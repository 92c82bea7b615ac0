/*
 * Drives HandSkeleton over the sample frames named by GARVOTEC_SENSOR_FRAMES and checks what its
 * SkeletonUpdate event delivers. Both tests expect Start to return only after a handler has called
 * Stop, so they can assert right after Start on what the handler stored.
 */
using System;
using System.Drawing;
using DrataBex;
using GarvoTecCore;
using GarvoTecOpenNI;
using Xunit;

namespace GarvoTec.Tests
{
    public class HandSkeletonTests
    {
        [Fact]
        public void SkeletonUpdateGivesLinesInsideTheHandBoxWithTheirDepth()
        {
            Environment.SetEnvironmentVariable("GARVOTEC_SENSOR_FRAMES", TestSupport.SampleFrames);
            HandSkeleton handSkeleton = new HandSkeleton(20, 100);
            Frame depth = null;
            Skeleton3D skeleton = null;
            RectangleF box = RectangleF.Empty;
            // Keeps the first update's frame, skeleton and hand box, then stops so that Start
            // returns.
            handSkeleton.SkeletonUpdate += (sender, rgb, depthFrame, handPoints, handSkeleton3D, handRegion) =>
            {
                depth = depthFrame;
                skeleton = handSkeleton3D;
                box = handRegion;
                handSkeleton.Stop();
            };

            handSkeleton.Start();

            Assert.True(handSkeleton.IsStoped());
            Assert.InRange(skeleton.Lines.Count, 3, 20);
            foreach (Line3D line in skeleton.Lines)
            {
                foreach (Point3D point in new Point3D[] { line.Start, line.End })
                {
                    // Each line end must lie inside the hand box and carry as Z the frame's depth
                    // at its own X and Y, read as column and row of the row-by-row data.
                    Assert.InRange(point.X, box.Left, box.Right);
                    Assert.InRange(point.Y, box.Top, box.Bottom);
                    Assert.Equal((ushort)depth.GetData()[(int)point.Y * depth.GetWidth() + (int)point.X], point.Z);
                    Assert.InRange(point.Z, 700, 900);
                }
            }
        }

        [Fact]
        public void StartAfterStopGoesOnWithTheFrames()
        {
            Environment.SetEnvironmentVariable("GARVOTEC_SENSOR_FRAMES", TestSupport.SampleFrames);
            HandSkeleton handSkeleton = new HandSkeleton(20, 100);
            int updates = 0;
            handSkeleton.SkeletonUpdate += (sender, rgb, depthFrame, handPoints, handSkeleton3D, handRegion) =>
            {
                // Stops on updates 1 and 3 but not on 2: the first Start returns after update 1
                // and the second runs through updates 2 and 3, so 3 in all shows a restarted run
                // keeps delivering.
                if (++updates != 2)
                {
                    handSkeleton.Stop();
                }
            };

            handSkeleton.Start();
            handSkeleton.Start();

            Assert.Equal(3, updates);
        }
    }
}
