/*
 * Converts pipe and duct placeholder elements into real pipes and ducts through the Revit plumbing
 * and mechanical utilities, then wraps each returned id as a Dynamo element. Both methods follow
 * the same order: open or join Dynamo's transaction, map the inputs to ids, convert, wrap each
 * result, and mark the transaction task done.
 */
using Autodesk.DesignScript.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Revit.Elements;
using RevitServices.Persistence;
using RevitServices.Transactions;
using System.Collections.Generic;
using Autodesk.Revit.DB.Structure;
using Revit.Elements.Views;
using Autodesk.Revit.DB.Analysis;
using Revit.GeometryConversion;
using Room = Revit.Elements.Room;
using Element = Revit.Elements.Element;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Duct = Autodesk.Revit.DB.Mechanical.Duct;

namespace Gorilla.Placeholders
{
    public class ConvertPlaceholder
    {
        internal ConvertPlaceholder(){}

        public static List<Element> ConvertPipePlaceholders(List<Element> pipePlaceholders)
        {
            Document doc = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(doc);

            List<Element> pipes = new List<Element>();

            // Only the ids are passed to Revit; a null entry in the list throws here, before any
            // conversion runs.
            List<ElementId> pipePlaceholderIds = pipePlaceholders.ConvertAll(x => (x.InternalElement.Id));
            ICollection<ElementId> outputIds = PlumbingUtils.ConvertPipePlaceholders(doc, pipePlaceholderIds);

            // The result holds the ids Revit reports, so its count and order follow that
            // collection, not the input list.
            foreach (ElementId outputId in outputIds)
            {
                Element output = doc.GetElement(outputId).ToDSType(true);
                pipes.Add(output);
            }
            TransactionManager.Instance.TransactionTaskDone();
            return pipes;
        }
        /// <summary>
        /// Mirror of ConvertPipePlaceholders for ducts, using MechanicalUtils instead of
        /// PlumbingUtils.
        /// </summary>
        public static List<Element> ConvertDuctPlaceholders(List<Element> ductPlaceholders)
        {
            Document doc = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(doc);

            List<Element> ducts = new List<Element>();

            List<ElementId> ductPlaceholderIds = ductPlaceholders.ConvertAll(x => (x.InternalElement.Id));
            ICollection<ElementId> outputIds = MechanicalUtils.ConvertDuctPlaceholders(doc, ductPlaceholderIds);

            foreach (ElementId outputId in outputIds)
            {
                Element output = doc.GetElement(outputId).ToDSType(true);
                ducts.Add(output);
            }
            TransactionManager.Instance.TransactionTaskDone();
            return ducts;
        }
    }
}
