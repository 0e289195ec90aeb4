using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using Autodesk.Revit.DB;
using Revit.GeometryConversion;
using RevitServices.Persistence;

namespace Gorilla.Dynaworks
{
    /// <summary>
    /// Single-point form of the shared-coordinate mapping: X and Y are moved by the shared origin
    /// and Z is kept, so origin Y 50 and point Y 20 give 70.
    /// </summary>
    public class Points
    {
        /// <summary>
        /// Hidden so only the static node appears in the library.
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        internal Points() { }
        /// <summary>
        /// Converts the Shared Points.
        /// </summary>
        /// <param name="Point">The Point to be translated</param>
        /// <returns>Shared Points</returns>
        public static Autodesk.DesignScript.Geometry.Point ConvertSharedPoints(Autodesk.DesignScript.Geometry.Point Point)
        {
            //Setting/getting the Revit Document
            Document doc = DocumentManager.Instance.CurrentDBDocument;

            //Getting the Revit shared origin, in Dynamo units
            Autodesk.DesignScript.Geometry.Point sharedOrigin = doc.ActiveProjectLocation.GetTotalTransform().Origin.ToPoint();

            //Converting the Shared Points into "proper points"
            //What proper really is depends on the units, but Revit and Dynamo will now be the same
            //Proper in that sense means it's the actual right point on the model
            Autodesk.DesignScript.Geometry.Point sharedPoint = Autodesk.DesignScript.Geometry.Point.ByCoordinates(sharedOrigin.X + Point.X, sharedOrigin.Y + Point.Y, Point.Z);

            //Returning the created Shared Point
            return sharedPoint;
        }
    }
}
