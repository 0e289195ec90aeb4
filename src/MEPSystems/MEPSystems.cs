using Autodesk.DesignScript.Runtime;
using Revit.Elements;
using Revit.GeometryConversion;
using RevitServices.Persistence;
using RevitServices.Transactions;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.WindowsRuntime;

namespace Gorilla.MEPSystems
{
    /// <summary>
    /// Nodes that create MEP systems and add, remove or divide their connectors.
    /// </summary>
    public class MEPSystems
    {
        [IsVisibleInDynamoLibrary(false)]
        internal MEPSystems() { }
        /// <summary>
        /// Creating a System for the Type and Name of the System
        /// </summary>
        /// <param name="SystemType">The Type of System you want to create.</param>
        /// <param name="MEPType">The MEP Element Type for the system</param>
        /// <param name="Name">The Name of the System</param>
        /// <returns name="Element">The Revit Element for the System</returns>
        /// <search>
        /// MEP, Systems, Element, Revit
        /// </search>
        public static Revit.Elements.Element CreateSystem(int SystemType, Revit.Elements.Element MEPType, string Name)
        {
            //Declaring ElementId for the Pipe Type / Duct Type
            Autodesk.Revit.DB.ElementId DuctOrPipeTypeId = MEPType.InternalElement.Id;
            //Getting Revit Document
            Autodesk.Revit.DB.Document doc = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(doc);

            // SystemType 0 creates a piping system and 1 a mechanical air system, with MEPType's
            // id passed as the system type. Any other value returns null without creating
            // anything.
            switch (SystemType)
            {
                //Used for Pipe Systems
                case 0:
                    //Create Pipe System
                    Revit.Elements.Element PipingSystem = doc.GetElement(Autodesk.Revit.DB.Plumbing.PipingSystem.Create(doc, DuctOrPipeTypeId, Name).Id).ToDSType(true);
                    TransactionManager.Instance.TransactionTaskDone();
                    // The system is looked up again by id and wrapped with ToDSType(true), which
                    // marks it Revit-owned so Dynamo does not delete it when the graph re-runs.
                    return PipingSystem;
                //Used for Air Systems
                case 1:
                    //Create Air System
                    Revit.Elements.Element AirSystem = doc.GetElement(Autodesk.Revit.DB.Mechanical.MechanicalSystem.Create(doc, DuctOrPipeTypeId, Name).Id).ToDSType(true);
                    TransactionManager.Instance.TransactionTaskDone();
                    return AirSystem;
            }
            TransactionManager.Instance.TransactionTaskDone();
            return null;
        }
        /// <summary>
        /// Adding Connectors to the MEP System
        /// </summary>
        /// <param name="MEPsystem">The system you want to add the connectors to.</param>
        /// <param name="connectors">The connectors you want to add to the system.</param>
        /// <returns name="MEPSystem">The system with connectors added.</returns>
        /// <search>
        /// MEP, Systems, Connectors
        /// </search>
        public static Autodesk.Revit.DB.MEPSystem AddToSystem(Autodesk.Revit.DB.MEPSystem MEPsystem, Autodesk.Revit.DB.ConnectorSet connectors)
        {
            // Changes the given system in place and hands the same object back so nodes can be
            // chained.
            TransactionManager.Instance.EnsureInTransaction(DocumentManager.Instance.CurrentDBDocument);
            MEPsystem.Add(connectors);
            TransactionManager.Instance.TransactionTaskDone();
            return MEPsystem;
        }
        /// <summary>
        /// Splits the MEP System into two seperate systems.
        /// </summary>
        /// <param name="MEPSystem">The system you want to divide.</param>
        /// <returns name="MEPSystem">The divided system.</returns>
        /// <search>
        /// MEP, Systems, Divide
        /// </search>
        public static Autodesk.Revit.DB.MEPSystem DivideSystem(Autodesk.Revit.DB.MEPSystem MEPSystem)
        {
            //Getting/Setting Revit Document
            Autodesk.Revit.DB.Document doc = DocumentManager.Instance.CurrentDBDocument;
            TransactionManager.Instance.EnsureInTransaction(doc);

            //Seeing if the system is dividable
            if (MEPSystem.IsSystemDividable())
            {
                //Dividing the system
                MEPSystem.DivideSystem(doc);
            }
            TransactionManager.Instance.TransactionTaskDone();
            // The ids DivideSystem returns are not kept, so the output is always the input system
            // object, divided or not.
            return MEPSystem;
        }
        /// <summary>
        /// Removes the Connector Set from the System.
        /// </summary>
        /// <param name="MEPSystem">The system you want to remove the connectors from.</param>
        /// <param name="connectors">The Connectors you want to remove from the system.</param>
        /// <returns name="MEPSystem">The system with connectors removed.</returns>
        /// <search>
        /// MEP, Systems, Connectors
        /// </search>
        public static Autodesk.Revit.DB.MEPSystem RemoveSystem(Autodesk.Revit.DB.MEPSystem MEPSystem, Autodesk.Revit.DB.ConnectorSet connectors)
        {
            // Only the connectors are taken out of the system; the system element itself remains.
            TransactionManager.Instance.EnsureInTransaction(DocumentManager.Instance.CurrentDBDocument);
            MEPSystem.Remove(connectors);
            TransactionManager.Instance.TransactionTaskDone();

            return MEPSystem;
        }
    }
}
