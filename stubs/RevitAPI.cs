// Stand-in for Revit's API assembly (RevitAPI), a CAD host program's interface that can't be had
// here: a plain in-memory document whose elements keep what they were created from, with
// connectors that join, MEP systems, fittings and placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// An element's number in its document; equal by value.
    /// </summary>
    public class ElementId
    {
        private readonly int value;

        /// <summary>
        /// The constructor is internal in this stub, so only Document.Add can make ids; Revit's
        /// ElementId has a public constructor taking an integer.
        /// </summary>
        internal ElementId(int value)
        {
            this.value = value;
        }

        public override bool Equals(object obj)
        {
            return obj is ElementId other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    public class XYZ
    {
        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        /// <summary>
        /// DistanceTo is internal in this stub, unlike Revit, where XYZ.DistanceTo is public.
        /// </summary>
        internal double DistanceTo(XYZ other)
        {
            return Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y) + (Z - other.Z) * (Z - other.Z));
        }
    }

    /// <summary>
    /// A plain element, such as a level, a type or a view that a user picks.
    /// </summary>
    public class Element
    {
        internal ElementId TypeId;

        public ElementId Id { get; internal set; }

        internal Document Document { get; set; }

        public ElementId LevelId { get; internal set; }

        public ElementId GetTypeId()
        {
            return TypeId;
        }
    }

    /// <summary>
    /// The open model: its elements by id.
    /// </summary>
    public class Document
    {
        private readonly Dictionary<ElementId, Element> elements = new Dictionary<ElementId, Element>();
        private int lastId;

        public Document()
        {
            Create = new Autodesk.Revit.Creation.Document(this);
            ActiveProjectLocation = new ProjectLocation(new XYZ(0, 0, 0));
        }

        public Autodesk.Revit.Creation.Document Create { get; }

        public ProjectLocation ActiveProjectLocation { get; set; }

        /// <summary>
        /// True while a transaction is open; only then may the model change.
        /// </summary>
        internal bool IsModifiable { get; set; }

        public Element GetElement(ElementId id)
        {
            elements.TryGetValue(id, out Element element);
            return element;
        }

        /// <summary>
        /// Puts an element into the document under a new id, as loading a model does.
        /// </summary>
        public T Add<T>(T element) where T : Element
        {
            // Revit's Document has no public Add; this stub uses it to hand out ids 1, 2, 3 and so
            // on in order of insertion.
            element.Id = new ElementId(++lastId);
            element.Document = this;
            elements.Add(element.Id, element);
            return element;
        }

        /// <summary>
        /// Adds an element that a change creates.
        /// </summary>
        internal T AddNew<T>(T element) where T : Element
        {
            Modify();
            return Add(element);
        }

        internal void Delete(ElementId id)
        {
            Modify();
            // Only this element is removed in this stub; Revit also deletes elements that depend
            // on it, such as a duct's insulation.
            elements.Remove(id);
        }

        /// <summary>
        /// Refuses a change while no transaction is open, as the model does.
        /// </summary>
        internal void Modify()
        {
            // This stub throws InvalidOperationException, whereas Revit throws its own
            // ModificationOutsideTransactionException.
            if (!IsModifiable)
            {
                throw new InvalidOperationException("The document is changed outside a transaction.");
            }
        }
    }

    /// <summary>
    /// Where the project stands in shared coordinates.
    /// </summary>
    public class ProjectLocation
    {
        private readonly XYZ sharedOrigin;

        public ProjectLocation(XYZ sharedOrigin)
        {
            this.sharedOrigin = sharedOrigin;
        }

        public Transform GetTotalTransform()
        {
            // The transform here carries only the shared origin as a translation, with no
            // rotation; Revit's total transform also includes the angle to true north.
            return new Transform(sharedOrigin);
        }
    }

    public class Transform
    {
        internal Transform(XYZ origin)
        {
            Origin = origin;
        }

        public XYZ Origin { get; }
    }

    public class Connector
    {
        private readonly List<Connector> connected = new List<Connector>();

        internal Connector(ConnectorManager manager, XYZ origin)
        {
            Manager = manager;
            Origin = origin;
        }

        internal ConnectorManager Manager { get; }

        public XYZ Origin { get; }

        public Element Owner => Manager.Owner;

        /// <summary>
        /// The system that holds this connector, or null.
        /// </summary>
        public MEPSystem MEPSystem { get; internal set; }

        /// <summary>
        /// The connectors joined to this one, and the other connectors of its owner.
        /// </summary>
        internal IEnumerable<Connector> Neighbours => connected.Concat(Manager.Connectors);

        public void ConnectTo(Connector other)
        {
            // ConnectTo never checks for an open transaction in this stub, though Revit requires
            // one for any model change.
            if (!IsConnectedTo(other))
            {
                connected.Add(other);
                other.connected.Add(this);
            }
        }

        public bool IsConnectedTo(Connector other)
        {
            return connected.Contains(other);
        }
    }

    public class ConnectorSet : IEnumerable<Connector>
    {
        private readonly List<Connector> items = new List<Connector>();

        public int Size => items.Count;

        public void Insert(Connector item)
        {
            if (!items.Contains(item))
            {
                items.Add(item);
            }
        }

        internal void Erase(Connector item)
        {
            items.Remove(item);
        }

        public IEnumerator<Connector> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConnectorManager
    {
        internal ConnectorManager(Element owner, IEnumerable<XYZ> origins)
        {
            Owner = owner;
            Connectors = new ConnectorSet();
            foreach (XYZ origin in origins)
            {
                Connectors.Insert(new Connector(this, origin));
            }
        }

        internal Element Owner { get; }

        public ConnectorSet Connectors { get; }
    }

    public class MEPModel
    {
        internal MEPModel(ConnectorManager connectorManager)
        {
            ConnectorManager = connectorManager;
        }

        public ConnectorManager ConnectorManager { get; }
    }

    /// <summary>
    /// A placed family; only fittings carry an MEP model.
    /// </summary>
    public class FamilyInstance : Element
    {
        public MEPModel MEPModel { get; internal set; }
    }

    /// <summary>
    /// A run between two ends, with a connector at each end.
    /// </summary>
    public class MEPCurve : Element
    {
        internal MEPCurve()
        {
        }

        public ElementId SystemTypeId { get; private set; }

        public ConnectorManager ConnectorManager { get; private set; }

        public bool IsPlaceholder { get; internal set; }

        internal static T Place<T>(Document document, T curve, ElementId systemTypeId, ElementId typeId, ElementId levelId, XYZ start, XYZ end) where T : MEPCurve
        {
            curve.SystemTypeId = systemTypeId;
            curve.TypeId = typeId;
            curve.LevelId = levelId;
            curve.ConnectorManager = new ConnectorManager(curve, new[] { start, end });
            return document.AddNew(curve);
        }

        /// <summary>
        /// Replaces each placeholder by what create makes on its ends, removes the placeholder, and
        /// returns the new ids in order.
        /// </summary>
        internal static ICollection<ElementId> ConvertPlaceholders(Document document, ICollection<ElementId> placeholderIds, Func<MEPCurve, XYZ, XYZ, MEPCurve> create)
        {
            var ids = new List<ElementId>();
            foreach (ElementId placeholderId in placeholderIds)
            {
                var placeholder = (MEPCurve)document.GetElement(placeholderId);
                XYZ[] ends = placeholder.ConnectorManager.Connectors.Select(c => c.Origin).ToArray();
                ids.Add(create(placeholder, ends[0], ends[1]).Id);
                document.Delete(placeholderId);
            }
            return ids;
        }
    }

    public class InsulationLiningBase : Element
    {
        internal InsulationLiningBase(ElementId hostElementId, ElementId typeId, double thickness)
        {
            HostElementId = hostElementId;
            TypeId = typeId;
            Thickness = thickness;
        }

        public ElementId HostElementId { get; }

        public double Thickness { get; }
    }

    /// <summary>
    /// A named system of connectors, of a system type.
    /// </summary>
    public class MEPSystem : Element
    {
        internal MEPSystem(ElementId typeId, string name)
        {
            TypeId = typeId;
            Name = name;
        }

        public string Name { get; }

        public ConnectorSet Connectors { get; private set; } = new ConnectorSet();

        public void Add(ConnectorSet connectors)
        {
            Document.Modify();
            foreach (Connector connector in connectors)
            {
                Connectors.Insert(connector);
                connector.MEPSystem = this;
            }
        }

        public void Remove(ConnectorSet connectors)
        {
            Document.Modify();
            foreach (Connector connector in connectors)
            {
                Connectors.Erase(connector);
                if (connector.MEPSystem == this)
                {
                    connector.MEPSystem = null;
                }
            }
        }

        public bool IsSystemDividable()
        {
            return Networks().Count > 1;
        }

        /// <summary>
        /// Keeps the first network's connectors and moves each other network into a new system of
        /// the same kind and type; returns the new systems' ids.
        /// </summary>
        public IList<ElementId> DivideSystem(Document document)
        {
            var ids = new List<ElementId>();
            foreach (ConnectorSet network in Networks().Skip(1))
            {
                Remove(network);
                var part = (MEPSystem)MemberwiseClone();
                part.Connectors = new ConnectorSet();
                part.Add(network);
                ids.Add(document.AddNew(part).Id);
            }
            return ids;
        }

        /// <summary>
        /// The system's connectors grouped by what joins them: connections, and the elements that
        /// own them.
        /// </summary>
        private List<ConnectorSet> Networks()
        {
            var networks = new List<ConnectorSet>();
            var reached = new HashSet<Connector>();
            foreach (Connector start in Connectors)
            {
                if (reached.Contains(start))
                {
                    continue;
                }
                var queue = new Queue<Connector>(new[] { start });
                reached.Add(start);
                var network = new ConnectorSet();
                while (queue.Count > 0)
                {
                    Connector connector = queue.Dequeue();
                    if (Connectors.Contains(connector))
                    {
                        network.Insert(connector);
                    }
                    foreach (Connector next in connector.Neighbours.Where(reached.Add))
                    {
                        queue.Enqueue(next);
                    }
                }
                networks.Add(network);
            }
            return networks;
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Duct : MEPCurve
    {
        private Duct()
        {
        }

        public static Duct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            return Place(document, new Duct(), systemTypeId, ductTypeId, levelId, startPoint, endPoint);
        }

        public static Duct CreatePlaceholder(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            return Place(document, new Duct { IsPlaceholder = true }, systemTypeId, ductTypeId, levelId, startPoint, endPoint);
        }
    }

    public class FlexDuct : MEPCurve
    {
        private FlexDuct()
        {
        }

        public IList<XYZ> Points { get; private set; }

        public static FlexDuct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint, IList<XYZ> points)
        {
            return Place(document, new FlexDuct { Points = points }, systemTypeId, ductTypeId, levelId, startPoint, endPoint);
        }

        public static FlexDuct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, IList<XYZ> points)
        {
            return Create(document, systemTypeId, ductTypeId, levelId, points.First(), points.Last(), points);
        }
    }

    public class DuctInsulation : InsulationLiningBase
    {
        private DuctInsulation(ElementId hostElementId, ElementId typeId, double thickness) : base(hostElementId, typeId, thickness)
        {
        }

        public static DuctInsulation Create(Document document, ElementId hostElementId, ElementId insulationTypeId, double thickness)
        {
            // The host id is stored without checking that it names a duct in the document; Revit's
            // Create rejects a host that cannot take insulation.
            return document.AddNew(new DuctInsulation(hostElementId, insulationTypeId, thickness));
        }
    }

    public class MechanicalSystem : MEPSystem
    {
        private MechanicalSystem(ElementId typeId, string name) : base(typeId, name)
        {
        }

        public static MechanicalSystem Create(Document document, ElementId systemTypeId, string name)
        {
            return document.AddNew(new MechanicalSystem(systemTypeId, name));
        }
    }

    public static class MechanicalUtils
    {
        public static ICollection<ElementId> ConvertDuctPlaceholders(Document document, ICollection<ElementId> placeholderIds)
        {
            // Each placeholder becomes a plain duct in this stub, and no fittings are added at
            // joined ends, unlike Revit's conversion, which places fittings.
            return MEPCurve.ConvertPlaceholders(document, placeholderIds,
                (placeholder, start, end) => Duct.Create(document, placeholder.SystemTypeId, placeholder.GetTypeId(), placeholder.LevelId, start, end));
        }
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class Pipe : MEPCurve
    {
        private Pipe()
        {
        }

        public static Pipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            return Place(document, new Pipe(), systemTypeId, pipeTypeId, levelId, startPoint, endPoint);
        }

        public static Pipe CreatePlaceholder(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            return Place(document, new Pipe { IsPlaceholder = true }, systemTypeId, pipeTypeId, levelId, startPoint, endPoint);
        }
    }

    public class FlexPipe : MEPCurve
    {
        private FlexPipe()
        {
        }

        public IList<XYZ> Points { get; private set; }

        public static FlexPipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint, IList<XYZ> points)
        {
            return Place(document, new FlexPipe { Points = points }, systemTypeId, pipeTypeId, levelId, startPoint, endPoint);
        }

        public static FlexPipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, IList<XYZ> points)
        {
            return Create(document, systemTypeId, pipeTypeId, levelId, points.First(), points.Last(), points);
        }
    }

    public class PipeInsulation : InsulationLiningBase
    {
        private PipeInsulation(ElementId hostElementId, ElementId typeId, double thickness) : base(hostElementId, typeId, thickness)
        {
        }

        public static PipeInsulation Create(Document document, ElementId hostElementId, ElementId insulationTypeId, double thickness)
        {
            return document.AddNew(new PipeInsulation(hostElementId, insulationTypeId, thickness));
        }
    }

    public class PipingSystem : MEPSystem
    {
        private PipingSystem(ElementId typeId, string name) : base(typeId, name)
        {
        }

        public static PipingSystem Create(Document document, ElementId systemTypeId, string name)
        {
            return document.AddNew(new PipingSystem(systemTypeId, name));
        }
    }

    public static class PlumbingUtils
    {
        public static ICollection<ElementId> ConvertPipePlaceholders(Document document, ICollection<ElementId> placeholderIds)
        {
            return MEPCurve.ConvertPlaceholders(document, placeholderIds,
                (placeholder, start, end) => Pipe.Create(document, placeholder.SystemTypeId, placeholder.GetTypeId(), placeholder.LevelId, start, end));
        }

        public static bool ConnectPipePlaceholdersAtElbow(Document document, ElementId placeholderId1, ElementId placeholderId2)
        {
            return ConnectNearestEnds(document, placeholderId1, placeholderId2);
        }

        public static bool ConnectPipePlaceholdersAtTee(Document document, ElementId placeholderId1, ElementId placeholderId2)
        {
            return ConnectNearestEnds(document, placeholderId1, placeholderId2);
        }

        public static bool ConnectPipePlaceholdersAtCross(Document document, ElementId placeholderId1, ElementId placeholderId2)
        {
            return ConnectNearestEnds(document, placeholderId1, placeholderId2);
        }

        private static bool ConnectNearestEnds(Document document, ElementId placeholderId1, ElementId placeholderId2)
        {
            document.Modify();
            ConnectorSet ends1 = ((MEPCurve)document.GetElement(placeholderId1)).ConnectorManager.Connectors;
            ConnectorSet ends2 = ((MEPCurve)document.GetElement(placeholderId2)).ConnectorManager.Connectors;
            var nearest = ends1.SelectMany(a => ends2, (a, b) => Tuple.Create(a, b))
                .OrderBy(pair => pair.Item1.Origin.DistanceTo(pair.Item2.Origin))
                .First();
            nearest.Item1.ConnectTo(nearest.Item2);
            // This stub always returns true once the nearest pair of ends is joined; Revit reports
            // false when the placeholders cannot be connected.
            return true;
        }
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public enum WiringType
    {
        Arc,
        Chamfer
    }

    public class CableTray : MEPCurve
    {
        private CableTray()
        {
        }

        public static CableTray Create(Document document, ElementId typeId, XYZ startPoint, XYZ endPoint, ElementId levelId)
        {
            return Place(document, new CableTray(), null, typeId, levelId, startPoint, endPoint);
        }
    }

    public class Conduit : MEPCurve
    {
        private Conduit()
        {
        }

        public static Conduit Create(Document document, ElementId typeId, XYZ startPoint, XYZ endPoint, ElementId levelId)
        {
            return Place(document, new Conduit(), null, typeId, levelId, startPoint, endPoint);
        }
    }

    /// <summary>
    /// A wire drawn in a view between two connectors, through its vertices.
    /// </summary>
    public class Wire : MEPCurve
    {
        private IList<XYZ> vertices;

        private Wire()
        {
        }

        public WiringType WiringType { get; private set; }

        public ElementId OwnerViewId { get; private set; }

        public int NumberOfVertices => vertices.Count;

        public XYZ GetVertex(int index)
        {
            return vertices[index];
        }

        public static Wire Create(Document document, ElementId wireTypeId, ElementId viewId, WiringType wiringType, IList<XYZ> vertexPoints, Connector startConnector, Connector endConnector)
        {
            var wire = new Wire { vertices = vertexPoints, WiringType = wiringType, OwnerViewId = viewId };
            Place(document, wire, null, wireTypeId, null, startConnector.Origin, endConnector.Origin);
            Connector[] ends = wire.ConnectorManager.Connectors.ToArray();
            ends[0].ConnectTo(startConnector);
            ends[1].ConnectTo(endConnector);
            return wire;
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// Holds the namespace for the files that import it.
    /// </summary>
    public static class NamespaceMarker
    {
    }
}

namespace Autodesk.Revit.DB.Analysis
{
    /// <summary>
    /// Holds the namespace for the files that import it.
    /// </summary>
    public static class NamespaceMarker
    {
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    /// <summary>
    /// Makes fittings in its document.
    /// </summary>
    public class Document
    {
        private readonly Autodesk.Revit.DB.Document document;

        internal Document(Autodesk.Revit.DB.Document document)
        {
            this.document = document;
        }

        public FamilyInstance NewElbowFitting(Connector connector1, Connector connector2)
        {
            return NewFitting(connector1, connector2);
        }

        public FamilyInstance NewTeeFitting(Connector connector1, Connector connector2, Connector connector3)
        {
            return NewFitting(connector1, connector2, connector3);
        }

        public FamilyInstance NewCrossFitting(Connector connector1, Connector connector2, Connector connector3, Connector connector4)
        {
            return NewFitting(connector1, connector2, connector3, connector4);
        }

        /// <summary>
        /// A fitting with one connector at each given connector's origin, joined to it.
        /// </summary>
        private FamilyInstance NewFitting(params Connector[] connectors)
        {
            // The fitting is built without checking whether the connectors meet or can take a
            // fitting, whereas Revit's NewElbowFitting throws when no fitting fits.
            var fitting = new FamilyInstance();
            fitting.MEPModel = new MEPModel(new ConnectorManager(fitting, connectors.Select(c => c.Origin)));
            foreach (var pair in fitting.MEPModel.ConnectorManager.Connectors.Zip(connectors, Tuple.Create))
            {
                pair.Item1.ConnectTo(pair.Item2);
            }
            return document.AddNew(fitting);
        }
    }
}
