namespace Gorilla.Routing
{
    /// <summary>
    /// The routing grid: width by height by depth cells, each free until marked blocked.
    /// </summary>
    public class World
    {
        private readonly bool[,,] blocked;

        public World(int width, int height, int depth)
        {
            Right = width;
            Top = height;
            Back = depth;
            blocked = new bool[width, height, depth];
        }

        /// <summary>
        /// A flat grid, one cell deep.
        /// </summary>
        public World(int width, int height) : this(width, height, 1)
        {
        }

        public int Right { get; }

        public int Top { get; }

        public int Back { get; }

        /// <summary>
        /// True marks the cell blocked, false frees it.
        /// </summary>
        public void MarkPosition(Point3D position, bool isBlocked)
        {
            blocked[position.X, position.Y, position.Z] = isBlocked;
        }

        /// <summary>
        /// False for a blocked cell and for any index outside the grid.
        /// </summary>
        public bool PositionIsFree(Point3D position)
        {
            return position.X >= 0 && position.X < Right
                && position.Y >= 0 && position.Y < Top
                && position.Z >= 0 && position.Z < Back
                && !blocked[position.X, position.Y, position.Z];
        }
    }
}
