/*
 * Holds only a hidden internal constructor, so Dynamo shows no constructor node.
 */
using Autodesk.DesignScript.Runtime;

namespace Gorilla.MEPTypes
{
    public class MEPTypes
    {
        [IsVisibleInDynamoLibrary(false)]
        internal MEPTypes() { }
    }

}
