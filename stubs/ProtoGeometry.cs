// Stand-in for Dynamo's ProtoGeometry assembly, which no registry reachable here serves: points,
// vectors, bounding boxes and cuboids, with intersection tested on axis-aligned extents.
using System;

namespace Autodesk.DesignScript.Geometry
{
    /// <summary>
    /// A shape known by its axis-aligned extents.
    /// </summary>
    public abstract class Geometry : IDisposable
    {
        internal abstract Point MinCorner { get; }

        internal abstract Point MaxCorner { get; }

        /// <summary>
        /// True when the extents overlap on every axis; touching counts.
        /// </summary>
        public bool DoesIntersect(Geometry other)
        {
            return MinCorner.X <= other.MaxCorner.X && other.MinCorner.X <= MaxCorner.X
                && MinCorner.Y <= other.MaxCorner.Y && other.MinCorner.Y <= MaxCorner.Y
                && MinCorner.Z <= other.MaxCorner.Z && other.MinCorner.Z <= MaxCorner.Z;
        }

        public void Dispose()
        {
        }
    }

    public class Point : Geometry
    {
        private Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        internal override Point MinCorner => this;

        internal override Point MaxCorner => this;

        public static Point ByCoordinates(double x, double y, double z)
        {
            return new Point(x, y, z);
        }

        public Point Add(Vector vector)
        {
            return new Point(X + vector.X, Y + vector.Y, Z + vector.Z);
        }
    }

    public class Vector : IDisposable
    {
        private Vector(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        internal double X { get; }

        internal double Y { get; }

        internal double Z { get; }

        public static Vector ByCoordinates(double x, double y, double z)
        {
            return new Vector(x, y, z);
        }

        public void Dispose()
        {
        }
    }

    public class BoundingBox
    {
        private BoundingBox(Point minPoint, Point maxPoint)
        {
            MinPoint = minPoint;
            MaxPoint = maxPoint;
        }

        public Point MinPoint { get; }

        public Point MaxPoint { get; }

        /// <summary>
        /// The box spanned by two opposite corners given in any order.
        /// </summary>
        public static BoundingBox ByCorners(Point corner1, Point corner2)
        {
            return new BoundingBox(
                Point.ByCoordinates(Math.Min(corner1.X, corner2.X), Math.Min(corner1.Y, corner2.Y), Math.Min(corner1.Z, corner2.Z)),
                Point.ByCoordinates(Math.Max(corner1.X, corner2.X), Math.Max(corner1.Y, corner2.Y), Math.Max(corner1.Z, corner2.Z)));
        }

        public Cuboid ToCuboid()
        {
            return Cuboid.ByCorners(MinPoint, MaxPoint);
        }
    }

    public class Cuboid : Geometry
    {
        private readonly BoundingBox box;

        private Cuboid(BoundingBox box)
        {
            this.box = box;
        }

        internal override Point MinCorner => box.MinPoint;

        internal override Point MaxCorner => box.MaxPoint;

        /// <summary>
        /// The extent along X.
        /// </summary>
        public double Width => box.MaxPoint.X - box.MinPoint.X;

        /// <summary>
        /// The extent along Y.
        /// </summary>
        public double Length => box.MaxPoint.Y - box.MinPoint.Y;

        /// <summary>
        /// The extent along Z.
        /// </summary>
        public double Height => box.MaxPoint.Z - box.MinPoint.Z;

        public static Cuboid ByCorners(Point lowPoint, Point highPoint)
        {
            return new Cuboid(BoundingBox.ByCorners(lowPoint, highPoint));
        }
    }
}
