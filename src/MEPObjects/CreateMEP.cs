/*
 * Draws straight ducts, pipes, cable trays or conduits in the active Revit document between paired
 * Dynamo points and returns them as Dynamo elements. MEPType selects the element kind, and each
 * start/finish pair becomes one segment, kept in pair order. Points are converted to Revit XYZ
 * coordinates just before each create call. Every call happens inside the shared Dynamo
 * transaction, which is joined at the start and marked done at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.DesignScript.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.DesignScript.Runtime;

using Revit.Elements;
using Revit.GeometryConversion;

using RevitServices.Persistence;
using RevitServices.Transactions;

using Element = Revit.Elements.Element;

namespace Gorilla.MEPObjects
{
    public class CreateMEP
    {
        /// <summary>
        /// Internal and hidden from the Dynamo library, so only the static method appears as a
        /// node.
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        internal CreateMEP() { }

        public static List<Element> CreateMEPbyPoints(
            int MEPType,
            Revit.Elements.Element SystemType,
            Revit.Elements.Element Type,
            Revit.Elements.Element Level,
            List<Autodesk.DesignScript.Geometry.Point>StartPoints,
            List<Autodesk.DesignScript.Geometry.Point>FinishPoints
            )
        {
            var mep = new List<Element>();

            Autodesk.Revit.DB.Document revit = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(revit);

            // Zip pairs points by position and stops at the shorter list: 4 start and 3 finish
            // points make 3 segments, and an empty list on either side makes none.
            var pointPairs = StartPoints
                .Zip(FinishPoints, (a, b) => Tuple.Create(a, b));
      
            // 0 is duct, 1 is pipe, 2 is cable tray and 3 is conduit. Any other value leaves the
            // returned list empty.
            switch (MEPType)
            {
                case 0:

                        foreach (var pointPair in pointPairs)
                        {
                            var startPoint = pointPair.Item1.ToXyz();
                            var endPoint = pointPair.Item2.ToXyz();

                            // Ducts and pipes take a system type, a segment type and a level. A
                            // null one of these throws when its InternalElement is read.
                            var dc = Autodesk.Revit.DB.Mechanical.Duct.Create(
                                revit,
                                SystemType.InternalElement.Id,
                                Type.InternalElement.Id,
                                Level.InternalElement.Id,
                                startPoint,
                                endPoint
                                );

                            // Each new segment is read back by its Id and wrapped before being
                            // added, so output order matches pair order.
                            var ds = ElementWrapper.ToDSType(revit.GetElement(dc.Id), true);

                            mep.Add(ds);
                        }
                
                    break;

                case 1:

                        foreach (var pointPair in pointPairs)
                        {
                            var startPoint = pointPair.Item1.ToXyz();
                            var endPoint = pointPair.Item2.ToXyz();

                            var pc = Autodesk.Revit.DB.Plumbing.Pipe.Create(
                                revit,
                                SystemType.InternalElement.Id,
                                Type.InternalElement.Id,
                                Level.InternalElement.Id,
                                startPoint,
                                endPoint
                                );

                            var ps = ElementWrapper.ToDSType(revit.GetElement(pc.Id), true);

                            mep.Add(ps);
                        }
                    
                    break;

                case 2:

                        foreach (var pointPair in pointPairs)
                        {
                            var startPoint = pointPair.Item1.ToXyz();
                            var endPoint = pointPair.Item2.ToXyz();

                            // Cable trays take only a type and a level, with the level placed
                            // after the endpoints, so SystemType is not read in this branch.
                            var cc = Autodesk.Revit.DB.Electrical.CableTray.Create(
                                revit,
                                Type.InternalElement.Id,
                                startPoint,
                                endPoint,
                                Level.InternalElement.Id
                                );

                            var cs = ElementWrapper.ToDSType(revit.GetElement(cc.Id), true);

                            mep.Add(cs);
                        }
                    
                    break;

                case 3:

                        foreach (var pointPair in pointPairs)
                        {
                            var startPoint = pointPair.Item1.ToXyz();
                            var endPoint = pointPair.Item2.ToXyz();

                            // Conduits use the same argument order as cable trays and likewise do
                            // not read SystemType.
                            var cc = Autodesk.Revit.DB.Electrical.Conduit.Create(
                                revit,
                                Type.InternalElement.Id,
                                startPoint,
                                endPoint,
                                Level.InternalElement.Id
                                );

                            var cs = ElementWrapper.ToDSType(revit.GetElement(cc.Id), true);

                            mep.Add(cs);
                        }
                    
                    break;
            }
            // Runs after whichever branch was taken, including none, so the transaction task is
            // marked done on every normal return.
            TransactionManager.Instance.TransactionTaskDone();
            return mep;
        }
    }
}
