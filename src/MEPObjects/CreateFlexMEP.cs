/*
 * Creates flexible ducts or flexible pipes in the active Revit document from Dynamo points and
 * returns them wrapped as Dynamo elements. The integer MEPType picks the kind. Whether start
 * points are present picks between two modes: one element per start/finish pair, each also passing
 * through the shared Points list, or a single element through Points alone. All creation happens
 * inside the shared Dynamo transaction, which is joined at the start and marked done at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.DesignScript.Geometry;
using DSPoint = Autodesk.DesignScript.Geometry.Point;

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
    /// <summary>
    /// Dynamo node that creates flexible ducts or pipes, one per start/finish pair, or one through
    /// the points alone when there are no start points.
    /// </summary>
    public class CreateFlexMEP
    {

        /// <summary>
        /// Internal and hidden from the Dynamo library, so only the static method appears as a
        /// node.
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        internal CreateFlexMEP() { }

        public static List<Element> CreateFlexMEPbyPoints(
            int MEPType,
            Revit.Elements.Element SystemType,
            Revit.Elements.Element Type,
            Revit.Elements.Element Level,
            List<DSPoint> StartPoints,
            List<DSPoint> FinishPoints,
            List<DSPoint> Points
            )
        {
            var flexmep = new List<Element>();

            Autodesk.Revit.DB.Document revit = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(revit);
            
            // Pairs points lazily by position, and Zip truncates to the shorter list: 2 start
            // points and 3 finish points yield 2 elements. If FinishPoints is empty while
            // StartPoints is not, no element is made.
            var pointPairs = StartPoints
                .Zip(FinishPoints, (a, b) => Tuple.Create(a, b));

            // Converted once and reused for every element, so in pair mode each element gets the
            // same intermediate points.
            System.Collections.Generic.IList<XYZ> pts = Points.ToXyzs().ToList();

            // 4 creates flex ducts and 5 creates flex pipes. Any other value skips both branches
            // and returns an empty list.
            switch (MEPType)
            {
                case 4:

                    // Each start/finish pair makes one element through the shared points.
                    if (!StartPoints.Count.Equals(0))
                    {
                        foreach (var pointPair in pointPairs)
                        {
                            var startPoint = pointPair.Item1.ToXyz();
                            var endPoint = pointPair.Item2.ToXyz();

                            // The endpoints come from the pair and pts supplies the points between
                            // them. SystemType, Type and Level are read through InternalElement,
                            // so a null one of these throws before creation.
                            var flexd = Autodesk.Revit.DB.Mechanical.FlexDuct.Create(
                                revit,
                                SystemType.InternalElement.Id,
                                Type.InternalElement.Id,
                                Level.InternalElement.Id,
                                startPoint,
                                endPoint,
                                pts
                                );

                            // Read back by Id and wrapped, so the result is a Dynamo Element, and
                            // the output order follows the pair order.
                            var flexs = ElementWrapper.ToDSType(revit.GetElement(flexd.Id), true);

                            flexmep.Add(flexs);
                        }
                    }
                    else
                    {
                        // With no start points there are no pairs, so one element runs through the
                        // points alone.
                        foreach (var pointPair in pointPairs.DefaultIfEmpty())
                        {
                            // DefaultIfEmpty turns the empty pair sequence into one default null
                            // item, so this body runs exactly once. The item itself is never read.
                            var flexd = Autodesk.Revit.DB.Mechanical.FlexDuct.Create(
                                revit,
                                SystemType.InternalElement.Id,
                                Type.InternalElement.Id,
                                Level.InternalElement.Id,
                                pts
                                );

                            // The single element is wrapped the same way as in pair mode, so the
                            // returned list holds one entry.
                            var flexs = ElementWrapper.ToDSType(revit.GetElement(flexd.Id), true);

                            flexmep.Add(flexs);
                        }
                    }

                    break;

                case 5:

                    if (!StartPoints.Count.Equals(0))
                    {
                        foreach (var pointPair in pointPairs)
                        {
                            var startPoint = pointPair.Item1.ToXyz();
                            var endPoint = pointPair.Item2.ToXyz();

                            // Same pair mode as the flex duct branch, with FlexPipe in place of
                            // FlexDuct and the same shared pts.
                            var flexp = Autodesk.Revit.DB.Plumbing.FlexPipe.Create(
                                revit,
                                SystemType.InternalElement.Id,
                                Type.InternalElement.Id,
                                Level.InternalElement.Id,
                                startPoint,
                                endPoint,
                                pts
                                );

                            var flexs = ElementWrapper.ToDSType(revit.GetElement(flexp.Id), true);

                            flexmep.Add(flexs);
                        }
                    }
                    else
                    {
                        // With no start points there are no pairs, so one element runs through the
                        // points alone.
                        foreach (var pointPair in pointPairs.DefaultIfEmpty())
                        {
                            // Creates a single flex pipe through pts only, run once by the same
                            // DefaultIfEmpty step as the duct branch.
                            var flexp = Autodesk.Revit.DB.Plumbing.FlexPipe.Create(
                                revit,
                                SystemType.InternalElement.Id,
                                Type.InternalElement.Id,
                                Level.InternalElement.Id,
                                pts
                                );

                            var flexs = ElementWrapper.ToDSType(revit.GetElement(flexp.Id), true);

                            flexmep.Add(flexs);
                        }
                    }

                    break;
            }
            // Runs after whichever branch was taken, including none, so the transaction task is
            // marked done on every normal return.
            TransactionManager.Instance.TransactionTaskDone();
            return flexmep;
        }
    }
}
