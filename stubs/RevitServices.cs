// Stand-in for Dynamo for Revit's RevitServices assembly: the DocumentManager through which the
// host hands the active Revit document to the nodes.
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
    /// Holds the namespace for the files that import it.
    /// </summary>
    public static class NamespaceMarker
    {
    }
}
