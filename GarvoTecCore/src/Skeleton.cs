/*
 * Segments as parallel arrays: entry i runs from (p1X, p1Y) to (p2X, p2Y).
 */
namespace GarvoTecSkeletonization
{
    public class Skeleton
    {
        public int[] p1X;
        public int[] p1Y;
        public int[] p2X;
        public int[] p2Y;
    }
}
