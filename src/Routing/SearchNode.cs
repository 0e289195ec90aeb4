using Autodesk.DesignScript.Runtime;

namespace Gorilla.Routing
{
    /// <summary>
    /// A cell reached by the route search: next is the node it was reached from, and
    /// nextListElem links it into MinHeap's list.
    /// </summary>
    [SupressImportIntoVM]
    public class SearchNode
    {
        public Point3D position;
        public int cost;
        public int pathCost;
        public SearchNode next;
        public SearchNode nextListElem;

        public SearchNode(Point3D position, int cost, int pathCost, SearchNode next)
        {
            this.position = position;
            this.cost = cost;
            this.pathCost = pathCost;
            this.next = next;
        }
    }
}
