/*
 * Inserts elbow, tee and cross fittings into the active Revit document from lists of connectors
 * and returns them as Dynamo elements, one fitting per list position. Each public method follows
 * the same path: get the current document, join the shared Dynamo transaction, create the fittings
 * in input order, read each new instance back by its Id and wrap it, then mark the transaction
 * task done. The returned list keeps the order of the input positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Revit.Elements;

using Autodesk.DesignScript.Runtime;

using RevitServices.Persistence;
using RevitServices.Transactions;

namespace Gorilla.MEPObjects
{
    public class AddMEPFittings
    {
        /// <summary>
        /// Internal and hidden from the Dynamo library, so the class is used only through its
        /// static methods.
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        internal AddMEPFittings() { }

        public static List<Element> AddElbow(List<Autodesk.Revit.DB.Connector> StartConnector, List<Autodesk.Revit.DB.Connector> FinishConnector)
        {
            var adde = new List<Element>();

            Autodesk.Revit.DB.Document revit = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(revit);

            // Pairs connectors by position, and Zip stops at the shorter list: 3 start and 2
            // finish connectors give 2 elbows, and the third start connector is ignored.
            var connectors = StartConnector
                .Zip(FinishConnector, (a, b) => Tuple.Create(a, b));

            foreach (var connector in connectors)
            {
                Autodesk.Revit.DB.FamilyInstance fi = revit.Create.NewElbowFitting(connector.Item1, connector.Item2);
                // The new instance is looked up again by its Id before wrapping, so the caller
                // receives Dynamo Element wrappers rather than raw Revit family instances.
                Element e = ElementWrapper.ToDSType(revit.GetElement(fi.Id), true);
                adde.Add(e);
            }

            // Reached only after every fitting of the call has been created inside the transaction
            // joined above.
            TransactionManager.Instance.TransactionTaskDone();

            return adde;
        }

        public static List<Element> AddTee(
            System.Collections.Generic.List<Autodesk.Revit.DB.Connector> Connector1,
            System.Collections.Generic.List<Autodesk.Revit.DB.Connector> Connector2,
            System.Collections.Generic.List<Autodesk.Revit.DB.Connector> Connector3
            )
        {
            var adde = new List<Element>();

            Autodesk.Revit.DB.Document revit = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(revit);

            var connector1 = Connector1.ToArray();
            var connector2 = Connector2.ToArray();
            var connector3 = Connector3.ToArray();

            // Unlike AddElbow, the count comes from Connector1 alone, so Connector2 and Connector3
            // must hold at least as many entries, and any extra entries in them are never used.
            for (int i = 0; i < connector1.Length; i++)
            {
                Autodesk.Revit.DB.FamilyInstance fi = revit.Create.NewTeeFitting(connector1[i], connector2[i], connector3[i]);
                Element e = ElementWrapper.ToDSType(revit.GetElement(fi.Id), true);
                adde.Add(e);
            }

            TransactionManager.Instance.TransactionTaskDone();

            return adde;
        }

        public static List<Element> AddCross(
            System.Collections.Generic.List<Autodesk.Revit.DB.Connector> Connector1,
            System.Collections.Generic.List<Autodesk.Revit.DB.Connector> Connector2,
            System.Collections.Generic.List<Autodesk.Revit.DB.Connector> Connector3,
            System.Collections.Generic.List<Autodesk.Revit.DB.Connector> Connector4
            )
        {
            var adde = new List<Element>();

            Autodesk.Revit.DB.Document revit = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(revit);

            var connector1 = Connector1.ToArray();
            var connector2 = Connector2.ToArray();
            var connector3 = Connector3.ToArray();
            var connector4 = Connector4.ToArray();

            // Same rule as AddTee: Connector1 sets the count, and the other three lists must be at
            // least that long.
            for (int i = 0; i < connector1.Length; i++)
            {
                Autodesk.Revit.DB.FamilyInstance fi = revit.Create.NewCrossFitting(connector1[i], connector2[i], connector3[i], connector4[i]);
                Element e = ElementWrapper.ToDSType(revit.GetElement(fi.Id), true);
                adde.Add(e);
            }

            TransactionManager.Instance.TransactionTaskDone();

            return adde;
        }
    }
}
