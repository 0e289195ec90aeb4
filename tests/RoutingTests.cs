/*
 * Runs the grid router. A bounding box is cut into cube cells, obstacles block the cells they
 * touch, and the 2D and 3D searches return one point per cell on the route, at the cell index
 * times the cell width from the box minimum. For example, cell (4, 0) in Flat lies at X 44, and Z
 * stays at the box's base of 5. Corners turns points into tuples so that routes compare by value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Gorilla.Routing;
using Xunit;
using static Tests.Host;

namespace Tests
{
    public class RoutingTests
    {
        // Accuracy 4 makes 5 cells a side, each 40 / 4 + 1 = 11 wide, standing from Z 5 to 10.
        private static readonly BoundingBox Flat = BoundingBox.ByCorners(P(0, 0, 5), P(40, 40, 10));

        // Accuracy 2 makes 3 cells a side, each 20 / 2 + 1 = 11 wide.
        private static readonly BoundingBox Deep = BoundingBox.ByCorners(P(0, 0, 0), P(20, 20, 20));

        private static List<(double, double, double)> Corners(IEnumerable<Point> points)
        {
            return points.Select(p => (p.X, p.Y, p.Z)).ToList();
        }

        [Fact]
        public void RoutePointsIndexCellsOfAWorld()
        {
            Point3D cell = DynamoWorld.RoutePoint(1, 2, 0);
            Assert.Equal((1, 2, 0), (cell.X, cell.Y, cell.Z));

            var world = new World(3, 3);
            world.MarkPosition(cell, true);
            // Marking a cell true blocks it: Position then reads false, while the unmarked cell
            // (2, 2, 0) reads true.
            Assert.False(DynamoWorld.Position(world, cell));
            Assert.True(DynamoWorld.Position(world, DynamoWorld.RoutePoint(2, 2, 0)));
        }

        [Fact]
        public void ShowsTheCellsThatTouchAnObstacle()
        {
            // Spans X from inside cell 1 to the edge of cell 2 at 22, inside cell 1 on Y and Z.
            var obstacle = Cuboid.ByCorners(P(12, 12, 12), P(22, 13, 13));
            // The obstacle touches X cells 1 and 2 at Y 1 and Z 1, where cell 1 spans 11 to 22 and
            // cell 2 spans 22 to 33. The expected centres are therefore 16.5 and 27.5 on X, and
            // 16.5 on Y and Z.
            List<Cuboid> blocked = DynamoWorld.ShowBlockedCuboids(Deep, DynamoWorld.RoutePoint(2, 2, 2), null, null, new List<Geometry> { obstacle });

            Assert.Equal(2, blocked.Count);
            Assert.All(blocked, cube => Assert.Equal((11.0, 11.0, 11.0), (cube.Width, cube.Length, cube.Height)));
            Assert.True(blocked[0].DoesIntersect(P(16.5, 16.5, 16.5)));
            Assert.True(blocked[1].DoesIntersect(P(27.5, 16.5, 16.5)));
        }

        [Fact]
        public void RoutesAroundAWallInTwoDimensions()
        {
            // Blocks cells X 2, Y 0 to 3, leaving Y 4 open; the route runs on the box's base.
            var wall = Cuboid.ByCorners(P(23, 1, 6), P(32, 40, 9));
            // The wall's X range of 23 to 32 lies in cell 2, and its Y range of 1 to 40 covers
            // cells 0 to 3. So the route from (0, 0) to (4, 0) may cross X 22 only at Y 44.
            var route = Corners(DynamoWorld.PathFind2D(Flat, DynamoWorld.RoutePoint(4, 4, 0), DynamoWorld.RoutePoint(0, 0, 0), DynamoWorld.RoutePoint(4, 0, 0), new List<Geometry> { wall }));

            Assert.Equal((0.0, 0.0, 5.0), route.First());
            Assert.Equal((44.0, 0.0, 5.0), route.Last());
            Assert.Contains((22.0, 44.0, 5.0), route);
            Assert.All(route, p => Assert.Equal(5.0, p.Item3));
            Assert.DoesNotContain(route, p => p.Item1 == 22 && p.Item2 < 44);
        }

        [Fact]
        public void RoutesAroundAWallInThreeDimensions()
        {
            // Blocks cells X 1, Z 0 and 1, leaving Z 2 open.
            var wall = Cuboid.ByCorners(P(12, -1, -1), P(21, 30, 20));
            // The wall's X range of 12 to 21 lies in cell 1, and its Z range of -1 to 20 covers
            // cells 0 and 1, so the route has to climb to Z 22 to get past.
            var route = Corners(DynamoWorld.PathFind3D(Deep, DynamoWorld.RoutePoint(2, 2, 2), DynamoWorld.RoutePoint(0, 0, 0), DynamoWorld.RoutePoint(2, 0, 0), new List<Geometry> { wall }));

            Assert.Equal((0.0, 0.0, 0.0), route.First());
            Assert.Equal((22.0, 0.0, 0.0), route.Last());
            Assert.Contains(route, p => p.Item1 == 11 && p.Item3 == 22);
            Assert.DoesNotContain(route, p => p.Item1 == 11 && p.Item3 < 22);
        }

        [Fact]
        public void SearchTakesTheCheapestCellFirst()
        {
            var heap = new MinHeap();
            var first = new SearchNode(new Point3D(0, 0, 0), 1, 0, null);
            heap.Add(first);
            // The first node is taken out before the other two are added, so the heap is refilled
            // from empty; of costs 5 and 3, cost 3 comes out first.
            heap.ExtractFirst();
            heap.Add(new SearchNode(new Point3D(1, 0, 0), 5, 1, first));
            heap.Add(new SearchNode(new Point3D(0, 1, 0), 3, 1, first));
            Assert.Equal(3, heap.ExtractFirst().cost);
        }

        [Fact]
        public void RoutingEdgeCases()
        {
            // A wall spanning Y -1 to 60 blocks every Y cell in X cell 2, so no route exists and
            // the result is empty.
            var wall = Cuboid.ByCorners(P(23, -1, 6), P(32, 60, 9));
            Assert.Empty(DynamoWorld.PathFind2D(Flat, DynamoWorld.RoutePoint(4, 4, 0), DynamoWorld.RoutePoint(0, 0, 0), DynamoWorld.RoutePoint(4, 0, 0), new List<Geometry> { wall }));

            Assert.Throws<OverflowException>(() => DynamoWorld.PathFind3D(Deep, DynamoWorld.RoutePoint(2, 0, 2), null, null, new List<Geometry>()));

            var world = new World(3, 3);
            // World(3, 3) allows indexes 0 to 2 on X and Y and only 0 on Z; any index outside
            // reads false.
            Assert.False(DynamoWorld.Position(world, DynamoWorld.RoutePoint(3, 0, 0)));
            Assert.False(DynamoWorld.Position(world, DynamoWorld.RoutePoint(0, -1, 0)));
            Assert.False(DynamoWorld.Position(world, DynamoWorld.RoutePoint(0, 0, 1)));
        }
    }
}
