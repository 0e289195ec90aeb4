/*
 * Searches a World grid best-first, keeping open nodes in a linked list sorted by cost.
 * PathFinder.FindPath runs the search from end back to start, expanding each extracted node into
 * its 26 neighbours, and MinHeap hands back the cheapest queued node.
 */
using Autodesk.DesignScript.Runtime;

namespace Gorilla.Routing
{
    [SupressImportIntoVM]
    public class MinHeap
    {
        /// <summary>
        /// Head of a singly linked list kept in ascending cost, chained through each node's
        /// nextListElem.
        /// </summary>
        private SearchNode listHead;

        public bool HasNext()
        {
            return listHead != null;
        }
        /// <summary>
        /// An item costing no more than the head becomes the new head; otherwise it goes after
        /// every cheaper node and before the first of equal or higher cost. Each insert walks the
        /// list.
        /// </summary>
        public void Add(SearchNode item)
        {
            if (listHead == null)
            {
                listHead = item;
                return;
            }
            else if (item.cost <= listHead.cost)
            {
                item.nextListElem = listHead;
                listHead = item;
                return;
            }

            SearchNode elem = listHead;
            while (elem.nextListElem != null && elem.nextListElem.cost < item.cost)
                elem = elem.nextListElem;
            item.nextListElem = elem.nextListElem;
            elem.nextListElem = item;
        }
        /// <summary>
        /// Throws on an empty list because listHead is dereferenced; callers check HasNext first.
        /// </summary>
        public SearchNode ExtractFirst()
        {
            SearchNode output = listHead;
            listHead = listHead.nextListElem;
            return output;
        }
    }
    [SupressImportIntoVM]
    public static class PathFinder
    {
        public static SearchNode FindPath(World world, Point3D start, Point3D end)
        {
            return FindPathReversed(world, end, start);
        }
        static Surr[] surrounding = new Surr[]
        {
            new Surr(-1,1, 1), new Surr(0,1, 1), new Surr(1,1, 1),
            new Surr(-1,1, 0), new Surr(0,1, 0), new Surr(1,1, 0),
            new Surr(-1,1,-1), new Surr(0,1,-1), new Surr(1,1,-1),
            new Surr(-1,0, 1), new Surr(0,0, 1), new Surr(1,0, 1),
            new Surr(-1,0, 0), new Surr(1,0, 0),
            new Surr(-1,0,-1), new Surr(0,0,-1), new Surr(1,0,-1),
            new Surr(-1,-1,1),new Surr(0,-1,1), new Surr(1,-1,1),
            new Surr(-1,-1,0),new Surr(0,-1,0), new Surr(1,-1,0),
            new Surr(-1,-1,-1),new Surr(0,-1,-1), new Surr(1,-1,-1)
        };
        class Surr
        {
            public Point3D Point;
            public int Cost;
            public Surr(int x, int y, int z)
            {
                Point = new Point3D(x, y, z);
                // Squared step length: 1 along an axis, 2 across a face diagonal, 3 across a
                // corner diagonal.
                Cost = x * x + y * y + z * z;
            }
        }
        static SearchNode FindPathReversed(World world, Point3D start, Point3D end)
        {
            SearchNode firstNode = new SearchNode(start, 0, 0, null);
            MinHeap list = new MinHeap();
            list.Add(firstNode);

            int width = world.Right;
            int height = world.Top;
            int deep = world.Back;
            bool[] Visited = new bool[width * height * deep];
            // Flattens X, Y and Z into one index; with width 5 and height 5, cell (2,1,3) maps to
            // 2 + (1 + 15)*5 = 82.
            Visited[start.X + (start.Y + start.Z * height) * width] = true;

            while (list.HasNext())
            {
                SearchNode position = list.ExtractFirst();

                // Arrival once within squared distance 3 of the target, the largest Surr cost, so
                // any of the 26 neighbouring cells counts; the target node is then appended.
                if (position.position.GetDistanceSquared(end) <= 3)
                {
                    return new SearchNode(end, position.pathCost + 1, position.cost + 1, position);
                }
                foreach (Surr sp in surrounding)
                {
                    Point3D point = new Point3D(position.position, sp.Point);
                    int visitedSpIndex = point.X + (point.Y + point.Z * height) * width;
                    // PositionIsFree is tested first, so Visited is read only for cells the World
                    // reports free; a cell is marked when first queued, so it is never queued
                    // twice.
                    if (world.PositionIsFree(point) && !Visited[visitedSpIndex])
                    {
                        Visited[visitedSpIndex] = true;
                        int pathCost = position.pathCost + sp.Cost;
                        // Priority is path cost plus squared distance to the target, e.g. path
                        // cost 4 and offset (2,1,0) give 9.
                        int cost = pathCost + point.GetDistanceSquared(end);
                        SearchNode pos = new SearchNode(point, cost, pathCost, position);
                        list.Add(pos);
                    }
                }
            }
            return null;
        }
    }
}
