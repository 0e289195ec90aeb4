using Autodesk.DesignScript.Geometry;
using Autodesk.Revit.DB;
using Revit.Elements;
using RevitServices.Persistence;
using Xunit;

// The nodes read the one DocumentManager, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Does the host's part for a test: a fresh document, and the elements a user picks.
    /// </summary>
    internal static class Host
    {
        public static Document Open()
        {
            var doc = new Document();
            DocumentManager.Instance.CurrentDBDocument = doc;
            return doc;
        }

        public static Revit.Elements.Element Pick(Document doc)
        {
            return doc.Add(new Autodesk.Revit.DB.Element()).ToDSType(true);
        }

        public static Point P(double x, double y, double z)
        {
            return Point.ByCoordinates(x, y, z);
        }

        public static void AssertAt(double x, double y, double z, XYZ actual)
        {
            Assert.Equal((x, y, z), (actual.X, actual.Y, actual.Z));
        }
    }
}
