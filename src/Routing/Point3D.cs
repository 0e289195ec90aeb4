namespace Gorilla.Routing
{
    /// <summary>
    /// A grid cell index, not a model coordinate.
    /// </summary>
    public class Point3D
    {
        public int X;
        public int Y;
        public int Z;

        public Point3D(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// The cell a moved by the offset b.
        /// </summary>
        public Point3D(Point3D a, Point3D b) : this(a.X + b.X, a.Y + b.Y, a.Z + b.Z)
        {
        }

        /// <summary>
        /// Squared distance in cells: 1 to a face neighbour, 3 to a corner neighbour.
        /// </summary>
        public int GetDistanceSquared(Point3D other)
        {
            int dx = X - other.X;
            int dy = Y - other.Y;
            int dz = Z - other.Z;
            return dx * dx + dy * dy + dz * dz;
        }
    }
}
