/*
 * Turns a byte image of a hand into a skeleton of straight segments. Hand pixels become a bool
 * grid, small regions are cleared, the grid is thinned to one-pixel lines, short branches are
 * pruned, and the remaining lines are traced between their nodes. The fields width, height and
 * pixels hold the grid for one RetrieveSkeleton call, and every step reads and rewrites them in
 * place, so the steps must run in that order. LoadNeighbours fills the shared around array, which
 * each caller reads right after the call and before the next one. TracePaths runs once per pruning
 * round and once more for the result.
 */
using System.Collections.Generic;

namespace GarvoTecSkeletonization
{
    public class Skeletonization
    {
        //Neighbours clockwise from north: N, NE, E, SE, S, SW, W, NW.
        private static readonly int[] neighbourRow = { -1, -1, 0, 1, 1, 1, 0, -1 };
        private static readonly int[] neighbourColumn = { 0, 1, 1, 1, 0, -1, -1, -1 };

        /// <summary>
        /// Grid size and hand pixels, indexed row * width + column from the top row; each
        /// RetrieveSkeleton call sets them anew.
        /// </summary>
        private int width;
        private int height;
        private bool[] pixels;
        /// <summary>
        /// Scratch for LoadNeighbours: around[d] tells whether the neighbour in direction d is a
        /// hand pixel; each call overwrites it.
        /// </summary>
        private bool[] around = new bool[8];

        /// <summary>
        /// One traced line: StartPixel and EndPixel are its nodes' representative pixels (or the
        /// ring's own pixel), Pixels holds only the pixels between them, and the flags tell whether
        /// an end is an end point.
        /// </summary>
        private class SkeletonPath
        {
            public int StartPixel;
            public int EndPixel;
            public bool StartIsEndPoint;
            public bool EndIsEndPoint;
            public List<int> Pixels = new List<int>();
        }

        //image: height * width bytes, row 0 at the top, 0 for a hand pixel. The skeleton comes back as straight
        //segments between its nodes, with y counted up from the bottom row, closed by an entry of zeros.
        public unsafe Skeleton RetrieveSkeleton(byte* image, int height, int width, int pruning, int areaIgnore)
        {
            // Only byte 0 is a hand pixel; every other value counts as background.
            this.width = width;
            this.height = height;
            this.pixels = new bool[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = image[i] == 0;
            }

            // When no region reaches areaIgnore pixels, nothing is left to trace and the result is
            // null.
            if (!RemoveSmallRegions(areaIgnore))
            {
                return null;
            }
            Thin();
            Prune(pruning);

            List<int[]> segments = new List<int[]>();
            // Each path becomes one straight segment between its two ends; the pixels between them
            // are dropped.
            foreach (SkeletonPath path in TracePaths())
            {
                // Start and end are the same pixel for a ring without a node and for a path that
                // leaves and re-enters one node; such a path with no pixels between gives no
                // segment.
                if (path.StartPixel != path.EndPixel)
                {
                    segments.Add(new int[] { path.StartPixel, path.EndPixel });
                }
                else if (path.Pixels.Count > 0)
                {
                    //A closed loop is split at its middle pixel.
                    int middle = path.Pixels[path.Pixels.Count / 2];
                    // For example, a ring with 8 pixels besides its start splits at Pixels[4],
                    // giving the segments start to middle and middle back to start.
                    segments.Add(new int[] { path.StartPixel, middle });
                    segments.Add(new int[] { middle, path.StartPixel });
                }
            }

            Skeleton skeleton = new Skeleton();
            // One entry more than there are segments: the last one keeps the arrays' default zeros
            // and closes the list.
            skeleton.p1X = new int[segments.Count + 1];
            skeleton.p1Y = new int[segments.Count + 1];
            skeleton.p2X = new int[segments.Count + 1];
            skeleton.p2Y = new int[segments.Count + 1];
            for (int i = 0; i < segments.Count; i++)
            {
                // Index to coordinates with y flipped: with width 10 and height 8, index 23 is
                // column 3, row 2, so x = 3 and y = 8 - 1 - 2 = 5.
                skeleton.p1X[i] = segments[i][0] % width;
                skeleton.p1Y[i] = height - 1 - segments[i][0] / width;
                skeleton.p2X[i] = segments[i][1] % width;
                skeleton.p2Y[i] = height - 1 - segments[i][1] / width;
            }
            return skeleton;
        }

        /// <summary>
        /// Gives the index of the neighbour in direction d (0 = north, then clockwise), or -1
        /// outside the image; checking the column keeps a step off the left or right edge from
        /// wrapping into the next row.
        /// </summary>
        private int Neighbour(int index, int direction)
        {
            int r = index / width + neighbourRow[direction];
            int c = index % width + neighbourColumn[direction];
            return (r >= 0 && c >= 0 && r < height && c < width) ? r * width + c : -1;
        }

        /// <summary>
        /// Fills around for index and returns how many of the 8 neighbours are hand pixels;
        /// neighbours outside the image count as background.
        /// </summary>
        private int LoadNeighbours(int index)
        {
            int count = 0;
            for (int d = 0; d < 8; d++)
            {
                int n = Neighbour(index, d);
                around[d] = n >= 0 && pixels[n];
                if (around[d])
                {
                    count++;
                }
            }
            return count;
        }

        //Clears every 8-connected region with fewer than areaIgnore pixels; false when no pixel is left.
        private bool RemoveSmallRegions(int areaIgnore)
        {
            // Flood fill with 8-connectivity; a pixel is marked seen when pushed, so it joins
            // exactly one region once.
            bool[] seen = new bool[pixels.Length];
            bool anyLeft = false;
            for (int start = 0; start < pixels.Length; start++)
            {
                if (!pixels[start] || seen[start])
                {
                    continue;
                }
                List<int> region = new List<int>();
                Stack<int> open = new Stack<int>();
                open.Push(start);
                seen[start] = true;
                while (open.Count > 0)
                {
                    int p = open.Pop();
                    region.Add(p);
                    for (int d = 0; d < 8; d++)
                    {
                        int n = Neighbour(p, d);
                        if (n >= 0 && pixels[n] && !seen[n])
                        {
                            seen[n] = true;
                            open.Push(n);
                        }
                    }
                }
                // An areaIgnore of 0 or 1 keeps every region; with 100, a 40-pixel speck is
                // cleared while a 100-pixel region stays.
                if (region.Count < areaIgnore)
                {
                    foreach (int p in region)
                    {
                        pixels[p] = false;
                    }
                }
                else
                {
                    anyLeft = true;
                }
            }
            return anyLeft;
        }

        //Zhang-Suen thinning, then the removal of corner pixels that keep the lines two pixels wide.
        private void Thin()
        {
            // Pixels chosen in a sub-step are cleared only after the whole scan, so every test in
            // that sub-step sees the grid as it was before it; the two sub-steps alternate until a
            // round of both removes nothing.
            List<int> removed = new List<int>();
            bool changed = true;
            while (changed)
            {
                changed = false;
                for (int step = 0; step < 2; step++)
                {
                    removed.Clear();
                    for (int p = 0; p < pixels.Length; p++)
                    {
                        if (!pixels[p])
                        {
                            continue;
                        }
                        // count must lie in 2..6: a pixel with one neighbour ends a line, and one
                        // with 7 or 8 lies inside the shape.
                        int count = LoadNeighbours(p);
                        // Counts background-to-hand steps going round the neighbours clockwise, NW
                        // back to N included; 1 means the set neighbours form a single run.
                        int transitions = 0;
                        for (int d = 0; d < 8; d++)
                        {
                            if (!around[d] && around[(d + 1) % 8])
                            {
                                transitions++;
                            }
                        }
                        bool north = around[0], east = around[2], south = around[4], west = around[6];
                        // The first sub-step spares a pixel whose N, E and S, or E, S and W
                        // neighbours are all set, the second one with N, E and W, or N, S and W
                        // set; so the first peels south-east borders and north-west corners, the
                        // second the opposite ones.
                        bool keep = step == 0
                            ? (north && east && south) || (east && south && west)
                            : (north && east && west) || (north && south && west);
                        if (count >= 2 && count <= 6 && transitions == 1 && !keep)
                        {
                            removed.Add(p);
                        }
                    }
                    foreach (int p in removed)
                    {
                        pixels[p] = false;
                    }
                    changed |= removed.Count > 0;
                }
            }
            RemoveRedundantPixels();
        }

        //Removes pixels that are neither end points nor needed to keep their neighbours joined
        //(Yokoi's 8-connectivity number is 1).
        private void RemoveRedundantPixels()
        {
            bool changed = true;
            while (changed)
            {
                changed = false;
                for (int p = 0; p < pixels.Length; p++)
                {
                    // Pixels with fewer than 2 neighbours are end points or single pixels and
                    // stay.
                    if (!pixels[p] || LoadNeighbours(p) < 2)
                    {
                        continue;
                    }
                    // Yokoi's number: for each side neighbour d that is background, count 1 when
                    // the next diagonal or side neighbour is set. With only N and NE set, d = 0, 2
                    // and 4 add nothing and d = 6 adds 1 (W empty, N set), so the pixel goes.
                    int connectivity = 0;
                    for (int d = 0; d < 8; d += 2)
                    {
                        if (!around[d] && (around[d + 1] || around[(d + 2) % 8]))
                        {
                            connectivity++;
                        }
                    }
                    if (connectivity == 1)
                    {
                        // Removal is immediate, unlike Thin, so later pixels of the same scan see
                        // it; scans repeat until one removes nothing.
                        pixels[p] = false;
                        changed = true;
                    }
                }
            }
        }

        //Removes, shortest first, each branch from an end point to a junction that is shorter than pruning pixels.
        private void Prune(int pruning)
        {
            // Each round traces anew, because removing a branch and the pixels it leaves redundant
            // changes degrees and nodes.
            while (true)
            {
                SkeletonPath shortest = null;
                foreach (SkeletonPath path in TracePaths())
                {
                    // A branch has an end point at exactly one end and a junction at the other;
                    // Pixels.Count + 1 counts its pixels with the end point but without the
                    // junction. With pruning 10, 8 inner pixels give 9 and go, 9 give 10 and stay.
                    // A line with end points at both ends is never pruned.
                    if (path.StartIsEndPoint != path.EndIsEndPoint && path.Pixels.Count + 1 < pruning
                        && (shortest == null || path.Pixels.Count < shortest.Pixels.Count))
                    {
                        shortest = path;
                    }
                }
                if (shortest == null)
                {
                    return;
                }
                // The end point is its node's own pixel; the junction stays. Each round clears at
                // least this pixel, so the loop ends.
                pixels[shortest.StartIsEndPoint ? shortest.StartPixel : shortest.EndPixel] = false;
                foreach (int p in shortest.Pixels)
                {
                    pixels[p] = false;
                }
                // Clears pixels the removal has left redundant before the next round traces again.
                RemoveRedundantPixels();
            }
        }

        //Nodes are end points and junctions (neighbouring junction pixels are one node); each path runs between two
        //nodes, and a ring without a node starts and ends at one of its pixels.
        private List<SkeletonPath> TracePaths()
        {
            // degree is each hand pixel's neighbour count: under 2 an end point or single pixel,
            // exactly 2 a line pixel, over 2 a junction.
            int[] degree = new int[pixels.Length];
            // node maps a pixel to its node id, -1 for line pixels and background; nodePixel[id]
            // is the node's first pixel in index order and stands for the node in every path.
            int[] node = new int[pixels.Length];
            List<int> nodePixel = new List<int>();
            for (int p = 0; p < pixels.Length; p++)
            {
                degree[p] = pixels[p] ? LoadNeighbours(p) : 0;
                node[p] = -1;
            }
            for (int p = 0; p < pixels.Length; p++)
            {
                if (!pixels[p] || degree[p] == 2 || node[p] >= 0)
                {
                    continue;
                }
                Stack<int> open = new Stack<int>();
                open.Push(p);
                node[p] = nodePixel.Count;
                // Only junctions grow: the fill joins each junction pixel reachable through
                // junction pixels into one node, while an end point or single pixel stays a node
                // of its own.
                while (open.Count > 0 && degree[p] > 2)
                {
                    int q = open.Pop();
                    for (int d = 0; d < 8; d++)
                    {
                        int n = Neighbour(q, d);
                        if (n >= 0 && pixels[n] && degree[n] > 2 && node[n] < 0)
                        {
                            node[n] = nodePixel.Count;
                            open.Push(n);
                        }
                    }
                }
                nodePixel.Add(p);
            }

            List<SkeletonPath> paths = new List<SkeletonPath>();
            bool[] visited = new bool[pixels.Length];
            for (int p = 0; p < pixels.Length; p++)
            {
                for (int d = 0; d < 8 && node[p] >= 0; d++)
                {
                    int n = Neighbour(p, d);
                    // From each node pixel a path starts at every neighbour that is an unwalked
                    // line pixel or a pixel of another node; n > p makes two touching nodes give
                    // one empty path, not two, and visited line pixels keep a path from being
                    // walked again from its far end.
                    if (n >= 0 && pixels[n] && !visited[n] && node[n] != node[p] && (node[n] < 0 || n > p))
                    {
                        paths.Add(Walk(p, n, node, nodePixel, degree, visited));
                    }
                }
            }
            // Line pixels still unvisited here lie on rings that contain no node.
            for (int p = 0; p < pixels.Length; p++)
            {
                if (pixels[p] && node[p] < 0 && !visited[p])
                {
                    //A ring without a node is walked once, from one of its pixels back to it.
                    visited[p] = true;
                    // The first set neighbour in direction order picks the walk's direction; a
                    // line pixel has exactly two, so the search stops.
                    int d = 0;
                    while (Neighbour(p, d) < 0 || !pixels[Neighbour(p, d)])
                    {
                        d++;
                    }
                    paths.Add(Walk(p, Neighbour(p, d), node, nodePixel, degree, visited));
                }
            }
            return paths;
        }

        /// <summary>
        /// Follows line pixels from first, at each taking the first set neighbour in direction
        /// order that is not the one it came from and is unvisited or is start, until it meets a
        /// node or gets back to start. Each walked pixel is marked visited, which keeps TracePaths
        /// from walking it again. Node ends are reported by their nodePixel, a ring's ends by start
        /// itself; an end counts as an end point only when it is a node with degree under 2.
        /// </summary>
        private SkeletonPath Walk(int start, int first, int[] node, List<int> nodePixel, int[] degree, bool[] visited)
        {
            SkeletonPath path = new SkeletonPath();
            int previous = start;
            int current = first;
            while (node[current] < 0 && current != start)
            {
                visited[current] = true;
                path.Pixels.Add(current);
                int next = -1;
                for (int d = 0; d < 8 && next < 0; d++)
                {
                    int m = Neighbour(current, d);
                    if (m >= 0 && m != previous && pixels[m] && (!visited[m] || m == start))
                    {
                        next = m;
                    }
                }
                previous = current;
                current = next;
            }
            path.StartPixel = node[start] >= 0 ? nodePixel[node[start]] : start;
            path.EndPixel = node[current] >= 0 ? nodePixel[node[current]] : current;
            path.StartIsEndPoint = node[start] >= 0 && degree[start] < 2;
            path.EndIsEndPoint = node[current] >= 0 && degree[current] < 2;
            return path;
        }
    }
}
