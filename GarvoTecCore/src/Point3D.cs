/*
 * A mutable 3D point of float X, Y and Z, all set by the constructor.
 */
namespace GarvoTecCore
{
    public class Point3D
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public Point3D(float x, float y, float z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
    }
}
