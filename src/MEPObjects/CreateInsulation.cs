//http://help.autodesk.com/view/RVT/2017/ENU/?guid=Revit_API_Revit_API_Developers_Guide_Revit_Structural_Infrastructure_MEP_Other_Subelements_Insulation_and_Lining_html
//
using Autodesk.DesignScript.Runtime;
//
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
//
using Revit.Elements;
using RevitServices.Persistence;
using RevitServices.Transactions;

using Element = Revit.Elements.Element;

namespace Gorilla.MEPObjects
{
    /// <summary>
    /// Internal and hidden from the Dynamo library, so it is not offered as a node.
    /// </summary>
    [IsVisibleInDynamoLibrary(false)]
    internal class CreateInsulation
    {
        internal CreateInsulation()
        {
        }
        /// <summary>
        /// Adds insulation of the given type and Thickness to one duct (MEPType 0) or pipe (MEPType
        /// 1) and returns it as a Dynamo element. Any other MEPType creates nothing and returns
        /// null, though the transaction is still joined and marked done.
        /// </summary>
        public static Element CreateMEPInsulation(int MEPType,Revit.Elements.Element MEPItem, Revit.Elements.Element InsulationType, double Thickness)
        {
            Element insulation = null;

            Document revit = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(revit);
            Autodesk.Revit.DB.Element el = null;
            switch (MEPType)
            {
                case 0:
                    // Thickness is passed to Revit without conversion, so it is read in Revit's
                    // internal length units.
                    el = DuctInsulation.Create(revit, MEPItem.InternalElement.Id, InsulationType.InternalElement.Id, Thickness);
                    // The new insulation element is looked up again by its Id before wrapping.
                    insulation = ElementWrapper.ToDSType(revit.GetElement(el.Id), true);
                    break;
                case 1:
                    el = PipeInsulation.Create(revit, MEPItem.InternalElement.Id, InsulationType.InternalElement.Id, Thickness);
                    insulation = ElementWrapper.ToDSType(revit.GetElement(el.Id), true);
                    break;
            }

            TransactionManager.Instance.TransactionTaskDone();

            return insulation;
        }
    }
}
