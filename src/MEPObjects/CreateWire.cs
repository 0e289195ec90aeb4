/*
 * Creates electrical wires in a given view between paired connectors and returns them as Dynamo
 * elements. Every wire is routed through the same list of intermediate points. The bool chooses
 * between arc and chamfer wiring for all wires in the call. Creation runs inside the shared Dynamo
 * transaction, which is joined first and marked done last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

using Revit.Elements;
using Revit.GeometryConversion;

using RevitServices.Persistence;
using RevitServices.Transactions;

using Element = Revit.Elements.Element;

namespace Gorilla.MEPObjects
{
    public class CreateWire
    {
        /// <summary>
        /// Internal and hidden from the Dynamo library, so only the static method appears as a
        /// node.
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        internal CreateWire() { }

        public static List<Element> CreateWirebyPoints(
            int MEPType,
            Revit.Elements.Element ViewType,
            Revit.Elements.Element Type,
            bool WireType,
            List<Autodesk.Revit.DB.Connector> StartConnector,
            List<Autodesk.Revit.DB.Connector> FinishConnector,
            List<Autodesk.DesignScript.Geometry.Point> Points
            )
        {
            var wire = new List<Element>();

            Autodesk.Revit.DB.Document revit = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(revit);

            // Zip pairs connectors by position, so the extra connectors in the longer list get no
            // wire.
            var connectors = StartConnector
                .Zip(FinishConnector, (a, b) => Tuple.Create(a, b));

            // true selects arc wiring and false selects chamfer wiring, and the if/else below
            // always replaces this initial value.
            Autodesk.Revit.DB.Electrical.WiringType wt = Autodesk.Revit.DB.Electrical.WiringType.Arc;
            if (WireType.Equals(true))
            {
                wt = Autodesk.Revit.DB.Electrical.WiringType.Arc;
            }
            else
            {
                wt = Autodesk.Revit.DB.Electrical.WiringType.Chamfer;
            }

            System.Collections.Generic.IList<Autodesk.Revit.DB.XYZ> pts;

            // Converted once and shared by every wire in the loop.
            pts = Points.ToXyzs().ToList();

            foreach (var connector in connectors)
            {
                // Arguments go in this order: wire type, then the view taken from ViewType, then
                // the wiring style, the points, and the two end connectors.
                var wr = Autodesk.Revit.DB.Electrical.Wire.Create(
                    revit,
                    Type.InternalElement.Id,
                    ViewType.InternalElement.Id,
                    wt,
                    pts,
                    connector.Item1,
                    connector.Item2
                    );
                var ws = ElementWrapper.ToDSType(revit.GetElement(wr.Id), true);

                wire.Add(ws);
            }

            TransactionManager.Instance.TransactionTaskDone();

            return wire;
        }
    }
}
