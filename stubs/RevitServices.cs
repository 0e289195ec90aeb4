// Stand-in for Dynamo for Revit's RevitServices assembly: the DocumentManager through which the
// host hands the active Revit document to the nodes, and the TransactionManager that opens the
// document for the changes a node makes.
namespace RevitServices.Persistence
{
    /// <summary>
    /// Holds the document that the host has open; the host sets it before a graph runs.
    /// </summary>
    public class DocumentManager
    {
        public static DocumentManager Instance { get; } = new DocumentManager();

        public Autodesk.Revit.DB.Document CurrentDBDocument { get; set; }
    }
}

namespace RevitServices.Transactions
{
    /// <summary>
    /// Opens a transaction on a document for a node's changes and commits it when the node is done.
    /// </summary>
    public class TransactionManager
    {
        private Autodesk.Revit.DB.Document open;

        public static TransactionManager Instance { get; } = new TransactionManager();

        public void EnsureInTransaction(Autodesk.Revit.DB.Document document)
        {
            open = document;
            document.IsModifiable = true;
        }

        public void TransactionTaskDone()
        {
            if (open != null)
            {
                open.IsModifiable = false;
                open = null;
            }
        }
    }
}
