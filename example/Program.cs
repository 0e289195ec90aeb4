/*
 * Runs a fixed demo against an in-memory document. It makes that document the current one for the
 * node classes and adds three plain elements to serve as level, system type and duct type. It then
 * calls the nodes in graph order and prints each result: ducts from point pairs, their connectors,
 * an elbow where the ducts meet, a system holding all four duct connectors, and a grid route
 * around a blocked cell. Later steps consume earlier outputs, so the order is fixed: the elbow
 * takes connectors read from the ducts, and AddToSystem takes the system element that CreateSystem
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Autodesk.Revit.DB;
using Gorilla.Connectors;
using Gorilla.MEPObjects;
using Gorilla.MEPSystems;
using Gorilla.Routing;
using Revit.Elements;
using RevitServices.Persistence;

namespace Example
{
    /// <summary>
    /// Does the host's part: opens a document, picks a level and types, and runs the nodes as a
    /// graph wires them.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var doc = new Document();
            // The node classes find the model through DocumentManager, so this must be set before
            // any node is called.
            DocumentManager.Instance.CurrentDBDocument = doc;
            var level = doc.Add(new Autodesk.Revit.DB.Element()).ToDSType(true);
            var systemType = doc.Add(new Autodesk.Revit.DB.Element()).ToDSType(true);
            var ductType = doc.Add(new Autodesk.Revit.DB.Element()).ToDSType(true);

            // Two ducts meeting at the corner (10, 0, 0).
            List<Revit.Elements.Element> ducts = CreateMEP.CreateMEPbyPoints(0, systemType, ductType, level,
                new List<Point> { Point.ByCoordinates(0, 0, 0), Point.ByCoordinates(10, 0, 0) },
                new List<Point> { Point.ByCoordinates(10, 0, 0), Point.ByCoordinates(10, 10, 0) });
            List<Connector> first = MEPConnectors.GetConnectors(ducts[0]);
            List<Connector> second = MEPConnectors.GetConnectors(ducts[1]);
            foreach (var duct in ducts)
            {
                Console.WriteLine("CreateMEPbyPoints: {0} {1}", duct.InternalElement.GetType().Name, duct.InternalElement.Id);
                foreach (Connector connector in MEPConnectors.GetConnectors(duct))
                {
                    // getConnectorPoints returns a list, and only its first point is printed for
                    // each connector.
                    Point point = MEPConnectors.getConnectorPoints(connector)[0];
                    Console.WriteLine("  GetConnectors: ({0}, {1}, {2})", point.X, point.Y, point.Z);
                }
            }

            // first[1] and second[0] are taken as the two connectors at the shared corner (10, 0,
            // 0), the end of the first duct and the start of the second; each list wraps its
            // single connector so AddElbow can pair them by index.
            var elbow = AddMEPFittings.AddElbow(new List<Connector> { first[1] }, new List<Connector> { second[0] })[0];
            // Checks that the elbow's first connector is joined to the first duct's end connector.
            Console.WriteLine("AddElbow: {0} {1}, {2} connectors, joined: {3}", elbow.InternalElement.GetType().Name, elbow.InternalElement.Id,
                MEPConnectors.GetConnectors(elbow).Count, MEPConnectors.GetConnectors(elbow)[0].IsConnectedTo(first[1]));

            var system = MEPSystems.CreateSystem(1, systemType, "Supply Air");
            // Concatenating both ducts' connector lists hands all four connectors to the system,
            // and the cast unwraps the element that CreateSystem returned.
            var mepSystem = MEPSystems.AddToSystem((MEPSystem)system.InternalElement, MEPConnectors.CreateConnectorSet(first.Concat(second).ToList()));
            Console.WriteLine("CreateSystem and AddToSystem: {0} {1} '{2}' holds {3} connectors", mepSystem.GetType().Name, mepSystem.Id, mepSystem.Name, mepSystem.Connectors.Size);

            // A 3 by 3 by 3 grid of cells 11 units wide, with the middle cell blocked.
            var route = DynamoWorld.PathFind3D(
                Autodesk.DesignScript.Geometry.BoundingBox.ByCorners(Point.ByCoordinates(0, 0, 0), Point.ByCoordinates(20, 20, 20)),
                DynamoWorld.RoutePoint(2, 2, 2), DynamoWorld.RoutePoint(0, 1, 1), DynamoWorld.RoutePoint(2, 1, 1),
                new List<Geometry> { Cuboid.ByCorners(Point.ByCoordinates(12, 12, 12), Point.ByCoordinates(13, 13, 13)) });
            Console.WriteLine("PathFind3D: " + string.Join(" ", route.Select(p => string.Format("({0}, {1}, {2})", p.X, p.Y, p.Z))));
        }
    }
}
