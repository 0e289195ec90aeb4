// Stand-in for Dynamo for Revit's RevitNodes assembly: the wrapper that hands Revit elements to a
// graph, and the conversion between Dynamo points and Revit XYZ, with no unit scaling.
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Autodesk.Revit.DB;

namespace Revit.Elements
{
    /// <summary>
    /// A Revit element as a graph sees it.
    /// </summary>
    public class Element
    {
        internal Element(Autodesk.Revit.DB.Element internalElement)
        {
            InternalElement = internalElement;
        }

        public Autodesk.Revit.DB.Element InternalElement { get; }
    }

    public class Room : Element
    {
        internal Room(Autodesk.Revit.DB.Element internalElement) : base(internalElement)
        {
        }
    }

    public static class ElementWrapper
    {
        /// <summary>
        /// Wraps a Revit element for a graph; isRevitOwned tells the host not to delete it when
        /// the graph runs again.
        /// </summary>
        public static Element ToDSType(this Autodesk.Revit.DB.Element element, bool isRevitOwned)
        {
            return new Element(element);
        }
    }
}

namespace Revit.Elements.Views
{
    /// <summary>
    /// Holds the namespace for the files that import it.
    /// </summary>
    public static class NamespaceMarker
    {
    }
}

namespace Revit.GeometryConversion
{
    public static class PointConversion
    {
        public static XYZ ToXyz(this Point point)
        {
            return new XYZ(point.X, point.Y, point.Z);
        }

        public static Point ToPoint(this XYZ xyz)
        {
            return Point.ByCoordinates(xyz.X, xyz.Y, xyz.Z);
        }

        public static IEnumerable<XYZ> ToXyzs(this IEnumerable<Point> points)
        {
            return points.Select(ToXyz);
        }
    }
}
