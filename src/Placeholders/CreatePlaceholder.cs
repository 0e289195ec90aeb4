/*
 * Creates pipe or duct placeholders between paired Dynamo points and returns their Revit
 * ElementIds. It also joins existing placeholders with elbow, tee or cross connections. Every
 * method gets the current document, joins the shared Dynamo transaction, makes its Revit calls,
 * and marks the task done before returning. Unlike the MEPObjects nodes, the results here are raw
 * ElementIds rather than wrapped Dynamo elements.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.DesignScript.Geometry;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

using Revit.GeometryConversion;

using RevitServices.Persistence;
using RevitServices.Transactions;
using Autodesk.DesignScript.Runtime;
using System;

namespace Gorilla.Placeholders
{
    public class CreatePlaceholder
    {

        /// <summary>
        /// Internal and hidden from the Dynamo library, so only the static methods appear as nodes.
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        internal CreatePlaceholder() { }




        /// <summary>
        /// MEPType 0 makes pipe placeholders and 1 makes duct placeholders. PipeTypeId supplies the
        /// segment type in both cases, and Ids are returned in pair order.
        /// </summary>
        public static List<ElementId> PipePlaceholderbyPoints(
            int MEPType,
            Revit.Elements.Element SystemTypeId,
            Revit.Elements.Element PipeTypeId,
            Revit.Elements.Element LevelId,
            List<Autodesk.DesignScript.Geometry.Point> StartPoint,
            List<Autodesk.DesignScript.Geometry.Point> FinishPoint
            )
        {
            Autodesk.Revit.DB.Document revit = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(revit);

            var placeholderIds = new List<ElementId>();

            var placeholderPipes = new List<Autodesk.Revit.DB.Plumbing.Pipe>();
            var placeholderDuct = new List<Autodesk.Revit.DB.Mechanical.Duct>();

            // Zip stops at the shorter list: 5 start and 5 finish points give 5 placeholders,
            // while 5 and 2 give 2.
            var pointPairs = StartPoint
                .Zip(FinishPoint, (a, b) => Tuple.Create(a, b));

            var placeholderWithPoints = new List<Tuple<Autodesk.DesignScript.Geometry.Point, Autodesk.DesignScript.Geometry.Point, ElementId>>();

            switch (MEPType)
            {
                case 0:

                    foreach (var pointPair in pointPairs)
                    {
                        var centerPoint1 = pointPair.Item1.ToXyz();
                        var centerPoint2 = pointPair.Item2.ToXyz();
                        // Each placeholder is drawn between the two center points. A null
                        // SystemTypeId, PipeTypeId or LevelId throws when its InternalElement is
                        // read.
                        var placeholderP = Autodesk.Revit.DB.Plumbing.Pipe.CreatePlaceholder(
                            revit,
                            SystemTypeId.InternalElement.Id,
                            PipeTypeId.InternalElement.Id,
                            LevelId.InternalElement.Id,
                            centerPoint1,
                            centerPoint2
                            );

                        placeholderIds.Add(placeholderP.Id);

                        placeholderWithPoints.Add(Tuple.Create(pointPair.Item1, pointPair.Item2, placeholderP.Id));

                        placeholderPipes.Add(placeholderP);

                    }

                    // Each case marks the task done and returns on its own, so the statements
                    // after the switch run only for MEPType values other than 0 and 1, and those
                    // values return an empty list.
                    TransactionManager.Instance.TransactionTaskDone();
                    return placeholderIds;

                case 1:

                    foreach (var pointPair in pointPairs)
                    {
                        var centerPoint1 = pointPair.Item1.ToXyz();
                        var centerPoint2 = pointPair.Item2.ToXyz();
                        // Duct placeholders take the same argument order as pipe placeholders.
                        var placeholderD = Autodesk.Revit.DB.Mechanical.Duct.CreatePlaceholder(
                            revit,
                            SystemTypeId.InternalElement.Id,
                            PipeTypeId.InternalElement.Id,
                            LevelId.InternalElement.Id,
                            centerPoint1,
                            centerPoint2
                            );

                        placeholderIds.Add(placeholderD.Id);
                        placeholderWithPoints.Add(Tuple.Create(pointPair.Item1, pointPair.Item2, placeholderD.Id));

                        placeholderDuct.Add(placeholderD);
                    }
                    TransactionManager.Instance.TransactionTaskDone();
                    return placeholderIds;
            }
                
            TransactionManager.Instance.TransactionTaskDone();
            return placeholderIds;
        }

        /// <summary>
        /// Connects two pipe placeholders at an elbow through PlumbingUtils, passing each
        /// placeholder as the Id of its wrapped Revit element.
        /// </summary>
        public static List<ElementId> AddPlaceholderElbow(
            Revit.Elements.Element Placeholder1,
            Revit.Elements.Element Placeholder2
            )
        {
            Autodesk.Revit.DB.Document revit = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(revit);

            var placeholderIds = new List<ElementId>();

            PlumbingUtils.ConnectPipePlaceholdersAtElbow(
                revit,
                Placeholder1.InternalElement.Id,
                Placeholder2.InternalElement.Id
                );
            // Marked done after the connect call, so the connection is made inside the transaction
            // joined above.
            TransactionManager.Instance.TransactionTaskDone();
            return placeholderIds;
        }

        /// <summary>
        /// Joins placeholders at a tee through PlumbingUtils, following the same transaction steps
        /// as the elbow method.
        /// </summary>
        public static List<ElementId> AddPlaceholderTee(
            Revit.Elements.Element Placeholder1,
            Revit.Elements.Element Placeholder2,
            Revit.Elements.Element Placeholder3
            )
        {
            Autodesk.Revit.DB.Document revit = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(revit);

            var placeholderIds = new List<ElementId>();

            PlumbingUtils.ConnectPipePlaceholdersAtTee(
                revit,
                Placeholder1.InternalElement.Id,
                Placeholder2.InternalElement.Id
                );
            TransactionManager.Instance.TransactionTaskDone();
            return placeholderIds;
        }
        /// <summary>
        /// Joins placeholders at a cross through PlumbingUtils, following the same transaction
        /// steps as the elbow method.
        /// </summary>
        public static List<ElementId> AddPlaceholderCross(
            Revit.Elements.Element Placeholder1,
            Revit.Elements.Element Placeholder2,
            Revit.Elements.Element Placeholder3
            )
        {
            Autodesk.Revit.DB.Document revit = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(revit);

            var placeholderIds = new List<ElementId>();

            PlumbingUtils.ConnectPipePlaceholdersAtCross(
                revit,
                Placeholder1.InternalElement.Id,
                Placeholder2.InternalElement.Id
                );
            TransactionManager.Instance.TransactionTaskDone();
            return placeholderIds;
            
        }
    }
}
