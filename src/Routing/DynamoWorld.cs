/*
 * Lays a regular grid of cells over a Dynamo bounding box, tests each cell's cuboid against the
 * given geometry, and records the result in a World occupancy grid. ShowBlockedCuboids returns the
 * blocked cells as cuboids for display, while PathFind2D and PathFind3D pass the grid to
 * PathFinder.FindPath and turn the returned grid positions back into model points. Grid indices
 * run from 0 to Accuracy on each axis, so each World gets Accuracy plus one cells per axis, and a
 * cell sits at BB.MinPoint plus its index times the per-axis step.
 */
using System;
using System.Collections.Generic;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using Dynamo;
using RevitServices.Persistence;
using RevitServices.Transactions;
using System.Diagnostics;

namespace Gorilla.Routing
{
    public class DynamoWorld
    {
        [IsVisibleInDynamoLibrary(false)]
        internal DynamoWorld(){}
		/// <summary>
		/// Builds the integer grid coordinate the routing methods take for start and end; the
		/// values are cell indices, not model units.
		/// </summary>
		public static Point3D RoutePoint(int X, int Y, int Z)
		{
			return new Point3D(X, Y, Z);
		}
		/// <summary>
		/// Returns the World's own free test for one grid cell, so a graph can check a start or end
		/// cell before routing.
		/// </summary>
		public static bool Position(World World, Point3D RoutePoint)
		{
			return World.PositionIsFree(RoutePoint);
		}
        public static List<Autodesk.DesignScript.Geometry.Cuboid> ShowBlockedCuboids(Autodesk.DesignScript.Geometry.BoundingBox BB, Point3D Accuracy, Point3D start, Point3D end, List<Autodesk.DesignScript.Geometry.Geometry> geometry)
        {
            List<Autodesk.DesignScript.Geometry.Cuboid> Cuboids = new List<Autodesk.DesignScript.Geometry.Cuboid>();
            // One cell more than Accuracy per axis, because the loops below run from 0 to Accuracy
            // inclusive.
            World World = new World(Accuracy.X + 1, Accuracy.Y + 1, Accuracy.Z + 1);
            var BBcuboid = BB.ToCuboid();
            // Step per cell in model units, rounded by Convert.ToInt32: a width of 12 with
            // Accuracy.X 4 gives 12/4+1 = 4, so cells start at offsets 0, 4, 8, 12 and 16 from the
            // min point; a midpoint such as 3.5 rounds to the even 4.
            int x = Convert.ToInt32((BBcuboid.Width / Accuracy.X)+1);
            int y = Convert.ToInt32((BBcuboid.Length / Accuracy.Y)+1);
            int z = Convert.ToInt32((BBcuboid.Height / Accuracy.Z)+1);
            for (int xIndex = 0; xIndex <= Accuracy.X; xIndex++)
            {
                for (int yIndex = 0; yIndex <= Accuracy.Y; yIndex++)
                {
                    for (int zIndex = 0; zIndex <= Accuracy.Z; zIndex++)
                    {
                        // Cell min corner as an offset from BB.MinPoint, e.g. index (2,1,0) with
                        // steps (4,3,5) gives (8,3,0).
                        Autodesk.DesignScript.Geometry.Vector StartVector = Autodesk.DesignScript.Geometry.Vector.ByCoordinates(xIndex * x, yIndex * y, zIndex * z);
                        // Not an end point but the cell size, added to the start corner to get the
                        // opposite corner of the cell.
                        Autodesk.DesignScript.Geometry.Vector EndVector = Autodesk.DesignScript.Geometry.Vector.ByCoordinates(x, y, z);
                        Debug.WriteLine("{0} {1} {2}", xIndex, yIndex, zIndex);
                        Autodesk.DesignScript.Geometry.Point StartCornerPoint = BB.MinPoint.Add(StartVector);
                        Autodesk.DesignScript.Geometry.Point EndCornerPoint = StartCornerPoint.Add(EndVector);
                        Debug.WriteLine("{0} {1} {2}", StartCornerPoint.X, StartCornerPoint.Y, StartCornerPoint.Z);
                        Autodesk.DesignScript.Geometry.Cuboid cube = Autodesk.DesignScript.Geometry.Cuboid.ByCorners(StartCornerPoint, EndCornerPoint);
                        Point3D positionCheck = new Point3D(xIndex, yIndex, zIndex);
                        // A cell is marked free for each geometry it misses and blocked at the
                        // first hit, after which the loop breaks, so a later miss cannot overwrite
                        // the blocked mark. With an empty geometry list the cell is never marked
                        // and keeps whatever state the World starts with.
                        foreach (Autodesk.DesignScript.Geometry.Geometry geom in geometry)
                        {
                            if (cube.DoesIntersect(geom)) //Intersection between actual geometry and bounding box
                            {
                                World.MarkPosition(positionCheck, true);
                                Debug.WriteLine("{0}", true);
                                Cuboids.Add(cube);
                                break;
                            }
                            World.MarkPosition(positionCheck, false);
                        }
                        //Disposing of the cell's vectors and corners, and of its cube when it is free
                        StartVector.Dispose();
                        EndVector.Dispose();
                        StartCornerPoint.Dispose();
                        EndCornerPoint.Dispose();
                        // Blocked cubes stay alive because they are in the returned list; only
                        // free ones are released here.
                        if (World.PositionIsFree(positionCheck))
                        {
                            cube.Dispose();
                        }

                    }
                }
            }
            return Cuboids;
        }
        /// <summary>
        /// Same grid test flattened to one layer: each cell spans the box's full height, and every
        /// mark uses Z 0.
        /// </summary>
        public static List<Autodesk.DesignScript.Geometry.Point> PathFind2D(Autodesk.DesignScript.Geometry.BoundingBox BB, Point3D Accuracy, Point3D start, Point3D end, List<Autodesk.DesignScript.Geometry.Geometry> geometry)
        {
            List<Autodesk.DesignScript.Geometry.Point> path = new List<Autodesk.DesignScript.Geometry.Point>();
            // Two-argument World, sized Accuracy plus one in X and Y.
            World World = new World(Accuracy.X + 1, Accuracy.Y + 1);
            var cuboid = BB.ToCuboid();
            int x = Convert.ToInt32((cuboid.Width / Accuracy.X) + 1);
            int y = Convert.ToInt32((cuboid.Length / Accuracy.Y) + 1);
            for (int xIndex = 0; xIndex <= Accuracy.X; xIndex++)
            {
                for (int yIndex = 0; yIndex <= Accuracy.Y; yIndex++)
                {
                    Autodesk.DesignScript.Geometry.Vector StartVector = Autodesk.DesignScript.Geometry.Vector.ByCoordinates(xIndex * x, yIndex * y, 0);
                    Autodesk.DesignScript.Geometry.Vector EndVector = Autodesk.DesignScript.Geometry.Vector.ByCoordinates(x,y,cuboid.Height);
                    Debug.WriteLine("{0} {1}", xIndex, yIndex);
                    Autodesk.DesignScript.Geometry.Point StartCornerPoint = BB.MinPoint.Add(StartVector);
                    Autodesk.DesignScript.Geometry.Point EndCornerPoint = StartCornerPoint.Add(EndVector);
                    Debug.WriteLine("{0} {1} {2}", StartCornerPoint.X, StartCornerPoint.Y, StartCornerPoint.Z);
                    Autodesk.DesignScript.Geometry.Cuboid cube = Autodesk.DesignScript.Geometry.Cuboid.ByCorners(StartCornerPoint, EndCornerPoint);
                    Point3D positionCheck = new Point3D(xIndex, yIndex,0);
                    foreach (Autodesk.DesignScript.Geometry.Geometry geom in geometry)
                    {
                        if (cube.DoesIntersect(geom)) //Intersection between actual geometry and bounding box
                        {
                            World.MarkPosition(positionCheck, true);
                            Debug.WriteLine("{0}", true);
                            break;
                        }
                        World.MarkPosition(positionCheck, false);
                    }
                    //Disposing of the cuboid
                    cube.Dispose();
                }
            }
            // FindPath swaps start and end before searching, so the node it returns is at the
            // caller's start position; null means no route was found, and the path stays empty.
            SearchNode node = PathFinder.FindPath(World, start, end);
            // Each grid position maps back to its cell's min corner, not its centre: X index 2
            // with step 4 lands 8 units from BB.MinPoint, at the box's base height.
            while (node != null)
            {
                //Start vector from the Matrix control point to the bounding box min point
                Autodesk.DesignScript.Geometry.Vector StartVector = Autodesk.DesignScript.Geometry.Vector.ByCoordinates(node.position.X * x, node.position.Y * y, 0);
                //Creating the Control Point in world cordinates, which is 0,0
                Autodesk.DesignScript.Geometry.Point pathPoint = BB.MinPoint.Add(StartVector);
                Debug.WriteLine("{0} {1} {2}", node.position.X, node.position.Y, node.position.Z);
                node = node.next;
                // Points are added in the order the next links give, starting with the node
                // FindPath returned.
                path.Add(pathPoint);
            }
            return path;
        }
        /// <summary>
        /// Three-dimensional version of PathFind2D: cells are stacked along Z with their own step,
        /// so the route can change height.
        /// </summary>
        public static List<Autodesk.DesignScript.Geometry.Point> PathFind3D(Autodesk.DesignScript.Geometry.BoundingBox BB, Point3D Accuracy, Point3D start, Point3D end, List<Autodesk.DesignScript.Geometry.Geometry> geometry)
        {
            List<Autodesk.DesignScript.Geometry.Point> path = new List<Autodesk.DesignScript.Geometry.Point>();
            World World = new World(Accuracy.X + 1, Accuracy.Y + 1, Accuracy.Z + 1);
            var cuboid = BB.ToCuboid();
            int x = Convert.ToInt32((cuboid.Width / Accuracy.X) + 1);
            int y = Convert.ToInt32((cuboid.Length / Accuracy.Y) + 1);
            // Z step follows the same rounding as X and Y, e.g. height 9 with Accuracy.Z 3 gives
            // 9/3+1 = 4.
            int z = Convert.ToInt32((cuboid.Height / Accuracy.Z) + 1);
            for (int xIndex = 0; xIndex <= Accuracy.X; xIndex++)
            {
                for (int yIndex = 0; yIndex <= Accuracy.Y; yIndex++)
                {
                    for(int zIndex = 0; zIndex <= Accuracy.Z; zIndex++)
                    {
                        Autodesk.DesignScript.Geometry.Vector StartVector = Autodesk.DesignScript.Geometry.Vector.ByCoordinates(xIndex * x, yIndex * y, zIndex*z);
                        Autodesk.DesignScript.Geometry.Vector EndVector = Autodesk.DesignScript.Geometry.Vector.ByCoordinates(x, y, z);
                        Debug.WriteLine("{0} {1} {2}", xIndex, yIndex, zIndex);
                        Autodesk.DesignScript.Geometry.Point StartCornerPoint = BB.MinPoint.Add(StartVector);
                        Autodesk.DesignScript.Geometry.Point EndCornerPoint = StartCornerPoint.Add(EndVector);
                        Debug.WriteLine("{0} {1} {2}", StartCornerPoint.X, StartCornerPoint.Y, StartCornerPoint.Z);
                        Autodesk.DesignScript.Geometry.Cuboid cube = Autodesk.DesignScript.Geometry.Cuboid.ByCorners(StartCornerPoint, EndCornerPoint);
                        Point3D positionCheck = new Point3D(xIndex, yIndex, zIndex);
                        // Marks follow the same rule as ShowBlockedCuboids: free for each miss,
                        // blocked at the first hit.
                        foreach (Autodesk.DesignScript.Geometry.Geometry geom in geometry)
                        {
                            if (cube.DoesIntersect(geom)) //Intersection between actual geometry and bounding box
                            {
                                World.MarkPosition(positionCheck, true);
                                Debug.WriteLine("{0}", true);
                                break;
                            }
                            World.MarkPosition(positionCheck, false);
                        }
                        //Deposing of the Cuboid
                        cube.Dispose();

                    }
                }
            }
            // The returned positions are converted point by point; unlike the 2D walk, Z now
            // scales by the Z step.
            SearchNode node = PathFinder.FindPath(World, start , end);
            while (node != null)
            {
                //Start vector from the Matrix control point to the bounding box min point
                Autodesk.DesignScript.Geometry.Vector StartVector = Autodesk.DesignScript.Geometry.Vector.ByCoordinates(node.position.X * x, node.position.Y * y, node.position.Z * z);
                //Creating the Control Point in world cordinates, which is 0,0
                Autodesk.DesignScript.Geometry.Point pathPoint = BB.MinPoint.Add(StartVector);
                Debug.WriteLine("{0} {1} {2}", node.position.X, node.position.Y, node.position.Z);
                node = node.next;
                path.Add(pathPoint);
            }
            // Empty when FindPath found no route.
            return path;
        }
    }
}
