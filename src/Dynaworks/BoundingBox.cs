using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using Autodesk.Revit.DB;
using Revit.GeometryConversion;
using RevitServices.Persistence;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.WindowsRuntime;

namespace Gorilla.Dynaworks
{
    /// <summary>
    /// Node that maps a Dynamo bounding box given in shared coordinates into the model coordinates
    /// of the active Revit document.
    /// </summary>
    public class BoundingBox
    {
        /// <summary>
        /// Hidden so only the static node appears in the Dynamo library.
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        internal BoundingBox() {}
        /// <summary>
        /// Converts the Shared Bounding Box.
        /// </summary>
        /// <param name="BoundingBox">Bounding Box</param>
        /// <returns>Shared Bounding Box</returns>
        public static Autodesk.DesignScript.Geometry.BoundingBox ConvertSharedBoundingBox(Autodesk.DesignScript.Geometry.BoundingBox BoundingBox)
        {
            //Converting shared coordinates imported from Revit to proper coordinates

            //Setting/getting the Revit Document
            Document doc = DocumentManager.Instance.CurrentDBDocument;

            //Creating the Max and Min points for the Dynamo Shared BoundingBox
            Autodesk.DesignScript.Geometry.Point PointMax = BoundingBox.MaxPoint;
            Autodesk.DesignScript.Geometry.Point PointMin = BoundingBox.MinPoint;

            //Getting the Revit shared origin, in Dynamo units
            Autodesk.DesignScript.Geometry.Point sharedOrigin = doc.ActiveProjectLocation.GetTotalTransform().Origin.ToPoint();

            //Converting the Shared Points into "proper points"
            //What proper really is depends on the units, but Revit and Dynamo will now be the same
            //Proper in that sense means it's the actual right point on the model
            Autodesk.DesignScript.Geometry.Point sharedMinPoint = Autodesk.DesignScript.Geometry.Point.ByCoordinates(sharedOrigin.X + PointMin.X, sharedOrigin.Y + PointMin.Y, PointMin.Z);
            // X and Y are moved by the shared origin and Z is kept, e.g. origin X 100 and min X 30
            // give 130.
            Autodesk.DesignScript.Geometry.Point sharedMaxPoint = Autodesk.DesignScript.Geometry.Point.ByCoordinates(sharedOrigin.X + PointMax.X, sharedOrigin.Y + PointMax.Y, PointMax.Z);

            //Creating the Dynamo Shared BoundingBox Object
            Autodesk.DesignScript.Geometry.BoundingBox output = Autodesk.DesignScript.Geometry.BoundingBox.ByCorners(sharedMinPoint, sharedMaxPoint);

            //Returning the Shared Bounding Box
            return output;
        }
    }
}
