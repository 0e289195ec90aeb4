using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using Autodesk.Revit.DB;
using RevitServices.Persistence;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Revit.GeometryConversion;

namespace Gorilla.Connectors
{
    /// <summary>
    /// Nodes that read connectors from family instances and MEP curves, and gather connectors back
    /// into a ConnectorSet.
    /// </summary>
    public class MEPConnectors
    {
        /// <summary>
        /// Hidden so only the static nodes appear in the Dynamo library.
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        internal MEPConnectors() { }

        /// <summary>
        /// Gets the Connector Set for the passed Element.
        /// </summary>
        /// <param name="elements">The Element you want the Connector Set for.</param>
        /// <returns name="ConnectorSet">The Connector Set for the passed Element.</returns>
        /// <search>
        /// MEP, Connectors, ConnectorSet, Element
        /// </search>
        public static Autodesk.Revit.DB.ConnectorSet GetConnectorSet(Revit.Elements.Element elements)
        {
            //Declaring Output
            ConnectorSet OutConnectorSet = null;
            //Converting the Element to an Internal Element
            Autodesk.Revit.DB.Element element = elements.InternalElement;
            //Testing the element if it is a Family Instance
            if (element is FamilyInstance)
            {
                //Converting the Element to a Family Instance
                MEPModel model = ((FamilyInstance)element).MEPModel;
                //Testing the element if it has MEP Model and the Connector Manager
                if (null != model && null != model.ConnectorManager)
                {
                    //Output
                    OutConnectorSet = model.ConnectorManager.Connectors;
                }
            }
            else if (element is Autodesk.Revit.DB.Electrical.Wire)
            {
                // Wire is read through its MEPCurve base, so it takes the same ConnectorManager
                // path as pipes and ducts.
                OutConnectorSet = ((Autodesk.Revit.DB.Electrical.Wire)element).ConnectorManager.Connectors;
            }
            else
            {
                // The assert runs only in debug builds; otherwise an element of any other kind
                // just falls through.
                Debug.Assert(element.GetType().IsSubclassOf(typeof(MEPCurve)),
                  "expected all candidate connector provider elements to be either family instances or derived from MEPCurve");

                if (element is MEPCurve)
                {
                    OutConnectorSet = ((MEPCurve)element).ConnectorManager.Connectors;
                }
            }
            // Null for a family instance without an MEP model or connector manager, and for any
            // element that is not an MEPCurve.
            return OutConnectorSet;
        }
        /// <summary>
        /// Gets the Connector List Element for the Connector
        /// </summary>
        /// <param name="elements">The Element you want the Connector List from.</param>
        /// <returns name="ConnectorList">The Connector List from the Element.</returns>
        /// <search>
        /// MEP, Connectors, ConnectorSet, Element
        /// </search>
        public static System.Collections.Generic.List<Autodesk.Revit.DB.Connector> GetConnectors(Revit.Elements.Element elements)
        {
            //Declaring Output
            List<Autodesk.Revit.DB.Connector> ConnectorList = new List<Autodesk.Revit.DB.Connector>();
            //Declaring Connector Set
            ConnectorSet ConnectorSet = null;
            //Converting the Element to an Internal Element
            Autodesk.Revit.DB.Element element = elements.InternalElement;
            //Testing the element if it is a Family Instance
            if (element is FamilyInstance)
            {
                //Converting the Element to a Family Instance
                MEPModel model = ((FamilyInstance)element).MEPModel;
                //Testing the element if it has MEP Model and the Connector Manager
                if (null != model && null != model.ConnectorManager)
                {
                    //Output
                    ConnectorSet = model.ConnectorManager.Connectors;
                    // The ConnectorSet is copied item by item into a List so Dynamo receives an
                    // ordinary list.
                    foreach(Autodesk.Revit.DB.Connector conn in ConnectorSet)
                    {
                        ConnectorList.Add(conn);
                    }
                }
            }
            else if (element is Autodesk.Revit.DB.Electrical.Wire)
            {
                ConnectorSet = ((Autodesk.Revit.DB.Electrical.Wire)element).ConnectorManager.Connectors;
                foreach (Autodesk.Revit.DB.Connector conn in ConnectorSet)
                {
                    ConnectorList.Add(conn);
                }
            }
            else
            {
                Debug.Assert(element.GetType().IsSubclassOf(typeof(MEPCurve)),
                  "expected all candidate connector provider elements to be either family instances or derived from MEPCurve");

                // Anything that is not an MEPCurve is skipped, leaving the list empty.
                if (element is MEPCurve)
                {
                    ConnectorSet = ((MEPCurve)element).ConnectorManager.Connectors;
                    foreach (Autodesk.Revit.DB.Connector conn in ConnectorSet)
                    {
                        ConnectorList.Add(conn);
                    }
                }
            }
            // Never null: an unsupported element, or one with no connector manager, yields an
            // empty list.
            return ConnectorList;
        }
        /// <summary>
        /// Gets the Point for the Connector.
        /// </summary>
        /// <param name="connectors">The Connector you want the Point for.</param>
        /// <returns name="ConnectorList">The Point Connector List from the Element.</returns>
        /// <search>
        /// MEP, Connectors, ConnectorSet, Element
        /// </search>
        public static List<Autodesk.DesignScript.Geometry.Point> getConnectorPoints(Autodesk.Revit.DB.Connector connectors)
        {

            // Always a one-item list holding the connector's origin as a Dynamo point.
            List<Autodesk.DesignScript.Geometry.Point> pointList = new List<Autodesk.DesignScript.Geometry.Point>();

            Autodesk.DesignScript.Geometry.Point connectorPoint;

            connectorPoint = connectors.Origin.ToPoint();

            pointList.Add(connectorPoint);

            return pointList;
        }
        /// <summary>
        /// Creates a Connector Set for the Connectors.
        /// </summary>
        /// <param name="connectors">The Connectors you want combined into a Connector Set</param>
        /// <returns name="ConnectorSet">The Connector Set for the Connectors .</returns>
        /// <search>
        /// MEP, Connectors, ConnectorSet, Element
        /// </search>
        public static Autodesk.Revit.DB.ConnectorSet CreateConnectorSet(List<Autodesk.Revit.DB.Connector> connectors)
        {
            ConnectorSet ConnectorSetList = new ConnectorSet();
            // A null list throws here; an empty list gives an empty set.
            foreach (Autodesk.Revit.DB.Connector conn in connectors)
            {
                ConnectorSetList.Insert(conn);
            }
            return ConnectorSetList;
        }
    }
}
