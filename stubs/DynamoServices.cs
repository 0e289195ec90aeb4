// Stand-in for Dynamo's DynamoServices assembly, which no registry reachable here serves: the
// attributes that hide classes and members from Dynamo's library, and the Dynamo namespace.
using System;

namespace Autodesk.DesignScript.Runtime
{
    /// <summary>
    /// Shows or hides a class or member in Dynamo's library.
    /// </summary>
    public class IsVisibleInDynamoLibraryAttribute : Attribute
    {
        public IsVisibleInDynamoLibraryAttribute(bool visible)
        {
        }
    }

    /// <summary>
    /// Keeps a class out of Dynamo's virtual machine.
    /// </summary>
    public class SupressImportIntoVMAttribute : Attribute
    {
    }
}

namespace Dynamo
{
    /// <summary>
    /// Holds the namespace for the files that import it.
    /// </summary>
    public static class NamespaceMarker
    {
    }
}
