/*
 * Cuts the area around a tracked hand out of a depth frame. The constructor sizes a square window
 * from the hand's Z, with half-side 70000 / Z, so a smaller Z gives a larger window.
 * GetHandImageRegion copies that window, clipped to the frame, unchanged; GetExtractedHandImage
 * keeps only pixels joined to the hand point by a chain of neighbours with similar depth and
 * zeroes the rest. Both store the window corners in start and end, which LocalHandPoint and
 * GetHandImageSize read, so those members need an extraction call first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using GarvoTecCore;

using GarvoTecLogger;

namespace GarvoTec.ImageAnalyzer
{
    public class HandImageExtractor
    {
        private DepthImage sourceImage;
        ushort maxDepth;
        /// <summary>
        /// X and Y are read as column and row in the source frame; Z sets circleRadius.
        /// </summary>
        Point3D handPoint;
        /// <summary>
        /// Half the side of the square window, in pixels.
        /// </summary>
        int circleRadius;

        /// <summary>
        /// Window corners written by the extraction methods; end is exclusive after
        /// GetHandImageRegion and inclusive after GetExtractedHandImage.
        /// </summary>
        Point3D start;
        Point3D end;


        public DepthImage SourceImage { get { return sourceImage; } }
        public Point3D OriginalHandPoint { get { return handPoint; } }
        /// <summary>
        /// Hand point in window coordinates; it reads start, so an extraction must have run.
        /// Example: hand (100, 50) with start (30, 0) gives (70, 50).
        /// </summary>
        public Point3D LocalHandPoint { get { return new Point3D(handPoint.X - start.X, handPoint.Y - start.Y, handPoint.Z); } }
        public ushort MaxDepth { get { return maxDepth; } }
        /// <summary>
        /// Unclipped square around the hand point, so unlike the copied windows it can reach past
        /// the frame edges.
        /// </summary>
        public Rectangle HandContour { get { return new Rectangle((int)handPoint.X - circleRadius, (int)handPoint.Y - circleRadius, 2 * circleRadius, 2 * circleRadius); } }
        /// <summary>
        /// Size is end - start, which equals the pixel count after GetHandImageRegion but is one
        /// less after GetExtractedHandImage, where end is inclusive.
        /// </summary>
        public RectangleF GetHandImageSize()
        {
            if (start != null && end != null)
            {
                return new RectangleF(new PointF(start.X, start.Y), new SizeF(end.X - start.X, end.Y - start.Y));
            }
            else
            {
                return RectangleF.Empty;
            }
        }

        public HandImageExtractor(DepthImage pImage, Point3D pHandPoint, ushort pMaxDepth)
        {
            this.sourceImage = pImage;

            this.handPoint = pHandPoint;

            this.maxDepth = pMaxDepth;

            // Example: Z = 1000 gives radius 70 and Z = 700 gives 100; a Z that truncates to 0
            // throws DivideByZeroException here.
            this.circleRadius = 70000 / (int)handPoint.Z;
        }

        /// <summary>
        /// Copies the window clipped to the frame with no depth filtering; start.Z and end.Z hold
        /// handPoint.Z ± radius but play no part in the copy. Example: hand (100, 50, 1000) in a
        /// 640 × 480 frame gives radius 70, start (30, 0) and end (170, 120), so a 140 × 120 image.
        /// Any exception is logged and null returned.
        /// </summary>
        public DepthImage GetHandImageRegion()
        {
            try
            {
                start = new Point3D(Math.Max((int)handPoint.X - circleRadius, 0),
                                                          Math.Max((int)handPoint.Y - circleRadius, 0),
                                                          Math.Max((int)handPoint.Z - circleRadius, 0));
                end = new Point3D(Math.Min((int)handPoint.X + circleRadius, sourceImage.Width),
                                      Math.Min((int)handPoint.Y + circleRadius, sourceImage.Height),
                                      Math.Max((int)handPoint.Z + circleRadius, 0));

                // Capacity is the full unclipped square; clipping only makes the real count
                // smaller.
                List<ushort> handImageData = new List<ushort>(4 * circleRadius * circleRadius);

                int imageWidth = sourceImage.Width;
                List<ushort> depthData = sourceImage.ImageData;

                for (int r = (int)start.Y; r < (int)end.Y; r++)
                {
                    for (int c = (int)start.X; c < (int)end.X; c++)
                    {
                        ushort depthValue = depthData[r * imageWidth + c];
                        handImageData.Add(depthValue);
                    }
                }

                // The new image owns handImageData, and its maxDepth comes from this extractor,
                // not from the source frame.
                return new DepthImage((int)(end.X - start.X), (int)(end.Y - start.Y), maxDepth, handImageData);
            }
            catch (Exception e)
            {
                GarvoTecLogger.Log.Write("GarvoTec.ImageAnalyzer.HandImageExtractor.GetHandImageRegion", e.Message);
            }
            
            return null;
        }

        /// <summary>
        /// Flood-fills from the hand point inside a (2r + 1)-wide square and returns an image of
        /// that size where reached pixels keep their depth and all others are 0. Returns null when
        /// the square would cross a frame edge, because the fill indexes the window as a full
        /// square.
        /// </summary>
        public DepthImage GetExtractedHandImage()
        {            
            try
            {                
                int imageHeight = sourceImage.Height;
                int imageWidth = sourceImage.Width;
                int circleDiameter = 2 * circleRadius + 1;

                List<ushort> depthData = sourceImage.ImageData;

                // Bounds are inclusive and clipped to the frame; if any side is clipped, a side
                // length falls below circleDiameter and the check below sends control to the null
                // branch.
                int top = Math.Max((int)handPoint.Y - circleRadius, 0);
                int left = Math.Max((int)handPoint.X - circleRadius, 0);
                int bottom = Math.Min((int)handPoint.Y + circleRadius, imageHeight - 1);
                int right = Math.Min((int)handPoint.X + circleRadius, imageWidth - 1);

                start = new Point3D(left, top, 0);
                end = new Point3D(right, bottom, 0);

                if ((bottom - top) + 1 == (right - left) + 1 && (right - left) + 1 == circleDiameter)
                {
                    // Working copy in int so a pixel's depth can be negated to mark it as queued
                    // without losing the value.
                    List<int> arrDepthData = new List<int>(circleDiameter * circleDiameter);
                    // Prefilled with zeros, so every pixel the fill never reaches stays 0 in the
                    // result.
                    List<ushort> arrResult = new List<ushort>(new ushort[circleDiameter * circleDiameter]);

                    for (int r = top; r <= bottom; r++)
                    {
                        for (int c = left; c <= right; c++)
                        {                            
                            arrDepthData.Add(depthData[r * imageWidth + c]);
                        }
                    }

                   
                    // Zeroing the one-pixel frame of the window fences the fill in: a neighbour
                    // must be positive to be pushed, so no frame pixel is ever popped and the
                    // neighbour indices of each popped pixel stay inside the array.
                    for (int i = 0; i < circleDiameter; i++)
                    {
                        arrDepthData[i] = 0;                            
                        arrDepthData[circleDiameter * circleDiameter - 1 - i] = 0;
                        arrDepthData[i * circleDiameter] = 0;
                        arrDepthData[i * circleDiameter + circleDiameter - 1] = 0;
                    }

                    Stack<Point> oPoints = new Stack<Point>();
                    oPoints.Push(new Point(circleRadius, circleRadius));                     

                    // Negating the seed marks it as queued, the same way neighbours are marked
                    // before being pushed.
                    arrDepthData[circleRadius * circleDiameter + circleRadius] = -arrDepthData[circleRadius * circleDiameter + circleRadius];
                    // Depth-first fill: the popped pixel's original depth is its negated working
                    // value; it is written to the result and cleared to 0 so it is never
                    // revisited.
                    while (oPoints.Count > 0)
                    {
                        Point p = oPoints.Pop();                        

                        int data = -arrDepthData[p.Y * circleDiameter + p.X];
                        arrResult[p.Y * circleDiameter + p.X] = (ushort)data;
                        arrDepthData[p.Y * circleDiameter + p.X] = 0;

                        int index = p.Y * circleDiameter + p.X + 1;
                        // A neighbour joins only if it has a reading, is not already queued or
                        // done (both leave it at 0 or below), and lies within
                        // allowedDistanceMargin of this pixel, not of the seed. Example: from 800,
                        // a neighbour at 830 joins, and from 830 one at 870 joins too, though 870
                        // is 70 from the seed.
                        if (Math.Abs(arrDepthData[index] - data) < allowedDistanceMargin && arrDepthData[index] > 0)
                        {
                            arrDepthData[index] = -arrDepthData[index];
                            oPoints.Push(new Point(p.X + 1, p.Y));
                        }

                        index = (p.Y + 1) * circleDiameter + p.X;
                        if (Math.Abs(arrDepthData[index] -data) < allowedDistanceMargin && arrDepthData[index] > 0)
                        {
                            arrDepthData[index] = -arrDepthData[index];
                            oPoints.Push(new Point(p.X, p.Y + 1));
                        }

                        index = p.Y * circleDiameter + p.X - 1;
                        if (Math.Abs(arrDepthData[index] - data) < allowedDistanceMargin && arrDepthData[index] > 0)
                        {
                            arrDepthData[index] = -arrDepthData[index];
                            oPoints.Push(new Point(p.X - 1, p.Y));
                        }

                        index = (p.Y - 1) * circleDiameter + p.X;
                        if (Math.Abs(arrDepthData[index] - data) < allowedDistanceMargin && arrDepthData[index] > 0)
                        {
                            arrDepthData[index] = -arrDepthData[index];
                            oPoints.Push(new Point(p.X, p.Y - 1));
                        }
                    }

                    // end is inclusive here, so adding 1 gives circleDiameter in both directions.
                    return new DepthImage((int)(end.X - start.X + 1), (int)(end.Y - start.Y + 1), maxDepth, arrResult);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                GarvoTecLogger.Log.Write("GarvoTec.ImageAnalyzer.HandImageExtractor.GetExtractedHandImage", e.Message);
            }            
            return null;
        }
        

        /// <summary>
        /// Runs the same flood fill as GetExtractedHandImage on a fixed 11 × 11 grid of 0 and 1
        /// values with radius 5. It overwrites circleRadius with 5 for any later call, and sizes
        /// its result from the start and end fields rather than from the grid.
        /// </summary>
        private DepthImage Test()
        {
            List<ushort> arrDepthData = new List<ushort>();
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(1);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);
            arrDepthData.Add(0);

            int imageWidth = 11;
            int circleDiameter = 2 * 5 + 1;

            List<ushort> depthData = arrDepthData;

            int top = 0;
            int left = 0;
            int bottom = 10;
            int right = 10;

            List<int> arrDepthData2 = new List<int>(circleDiameter * circleDiameter);
            List<ushort> arrResult = new List<ushort>(new ushort[circleDiameter * circleDiameter]);

            circleRadius = 5;
            for (int r = top; r <= bottom; r++)
            {
                for (int c = left; c <= right; c++)
                {
                    arrDepthData2.Add(depthData[r * imageWidth + c]);
                }
            }

            for (int i = 0; i < circleDiameter; i++)
            {
                arrDepthData2[i] = 0;
                arrDepthData2[circleDiameter * circleDiameter - 1 - i] = 0;
                arrDepthData2[i * circleDiameter] = 0;
                arrDepthData2[i * circleDiameter + circleDiameter - 1] = 0;
            }

            Stack<Point> oPoints = new Stack<Point>();
            oPoints.Push(new Point(circleRadius, circleRadius));
            arrDepthData2[circleRadius * circleDiameter + circleRadius] = -arrDepthData2[circleRadius * circleDiameter + circleRadius];
            while (oPoints.Count > 0)
            {
                Point p = oPoints.Pop();
                int data = -arrDepthData2[p.Y * circleDiameter + p.X];
                arrResult[p.Y * circleDiameter + p.X] = (ushort)data;
                arrDepthData2[p.Y * circleDiameter + p.X] = 0;
                int index = p.Y * circleDiameter + p.X + 1;
                if (Math.Abs(arrDepthData2[index] - data) < allowedDistanceMargin && arrDepthData2[index] > 0)
                {
                    arrDepthData2[index] = -arrDepthData2[index];
                    oPoints.Push(new Point(p.X + 1, p.Y));
                }
                index = (p.Y + 1) * circleDiameter + p.X;
                if (Math.Abs(arrDepthData2[index] - data) < allowedDistanceMargin && arrDepthData2[index] > 0)
                {
                    arrDepthData2[index] = -arrDepthData2[index];
                    oPoints.Push(new Point(p.X, p.Y + 1));
                }
                index = p.Y * circleDiameter + p.X - 1;
                if (Math.Abs(arrDepthData2[index] - data) < allowedDistanceMargin && arrDepthData2[index] > 0)
                {
                    arrDepthData2[index] = -arrDepthData2[index];
                    oPoints.Push(new Point(p.X - 1, p.Y));
                }
                index = (p.Y - 1) * circleDiameter + p.X;
                if (Math.Abs(arrDepthData2[index] - data) < allowedDistanceMargin && arrDepthData2[index] > 0)
                {
                    arrDepthData2[index] = -arrDepthData2[index];
                    oPoints.Push(new Point(p.X, p.Y - 1));
                }
            }



            return new DepthImage((int)(end.X - start.X), (int)(end.Y - start.Y), maxDepth, arrResult);
        }

        ushort zDiff = 80;
        /// <summary>
        /// Depth step, exclusive, up to which neighbouring pixels are still treated by the flood
        /// fill as one surface.
        /// </summary>
        ushort allowedDistanceMargin = 50;

        /// <summary>
        /// True when (x2, y2) lies strictly inside the square of half-side radius around (x1, y1);
        /// with x1 = 10 and radius 5, x2 must be 6 to 14.
        /// </summary>
        private bool IsInQuadrat(int x1, int y1, int x2, int y2, int radius)
        {
            return ((x1 - radius < x2) && (x1 + radius > x2) && (y1 - radius < y2) && (y1 + radius > y2));
        }
    }
}
