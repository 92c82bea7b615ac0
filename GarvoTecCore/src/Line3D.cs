/*
 * A 3D line segment from Start to End, built from six coordinates given start first, then end.
 */
namespace GarvoTecCore
{
    public class Line3D
    {
        public Point3D Start { get; set; }
        public Point3D End { get; set; }

        public Line3D(float x1, float y1, float z1, float x2, float y2, float z2)
        {
            this.Start = new Point3D(x1, y1, z1);
            this.End = new Point3D(x2, y2, z2);
        }
    }
}
