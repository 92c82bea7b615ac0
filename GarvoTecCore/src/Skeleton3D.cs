/*
 * A 3D skeleton held as a settable list of Line3D segments.
 */
using System.Collections.Generic;

namespace GarvoTecCore
{
    public class Skeleton3D
    {
        public List<Line3D> Lines { get; set; }
    }
}
