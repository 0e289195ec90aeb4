/*
 * Runs the MEP nodes against the stubbed Revit document and checks the elements, connectors and
 * systems they leave in it. xUnit builds a new instance for each test, so each test opens a new
 * document through Host and picks three plain elements into it to serve as system type, element
 * type and level. Most creation tests reuse the two parallel runs held in starts and finishes. The
 * helpers build ducts that all start at the origin, and check that a fitting's connectors pair one
 * for one, in order, with the connectors it was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Gorilla.Connectors;
using Gorilla.Dynaworks;
using Gorilla.MEPObjects;
using Gorilla.MEPSystems;
using Gorilla.Placeholders;
using Revit.Elements;
using Xunit;
using static Tests.Host;
using Element = Revit.Elements.Element;

namespace Tests
{
    public class MEPNodeTests
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this document is already the
        /// DocumentManager's current one when the constructor picks elements into it.
        /// </summary>
        private readonly Document doc = Open();
        /// <summary>
        /// These are plain picked elements, not real types or levels; the tests only check that
        /// created elements carry their ids.
        /// </summary>
        private readonly Element systemType;
        private readonly Element type;
        private readonly Element level;

        // Two runs: (0, 0, 0) to (10, 0, 0), and (0, 5, 0) to (10, 5, 0).
        private readonly List<Point> starts = new List<Point> { P(0, 0, 0), P(0, 5, 0) };
        private readonly List<Point> finishes = new List<Point> { P(10, 0, 0), P(10, 5, 0) };

        public MEPNodeTests()
        {
            systemType = Pick(doc);
            type = Pick(doc);
            level = Pick(doc);
        }

        /// <summary>
        /// Ducts from (0, 0, 0) to each of the given ends.
        /// </summary>
        private List<Element> Ducts(params Point[] ends)
        {
            // Kind 0 makes ducts, as the straight-element theory shows. One origin start is built
            // for each end so that the two lists pair by index: Ducts(P(10, 0, 0), P(0, 10, 0))
            // gives a duct along X and one along Y, each with connector 0 at the origin.
            return CreateMEP.CreateMEPbyPoints(0, systemType, type, level, ends.Select(e => P(0, 0, 0)).ToList(), ends.ToList());
        }

        private static void AssertJoined(Element fitting, params Connector[] given)
        {
            List<Connector> own = MEPConnectors.GetConnectors(fitting);
            // The counts are compared first because Zip stops at the shorter list and would
            // otherwise let an extra connector pass unchecked.
            Assert.Equal(given.Length, own.Count);
            // Connector i of the fitting must be joined to given[i], so the order of a fitting's
            // connectors is part of what is tested.
            Assert.All(own.Zip(given), pair => Assert.True(pair.First.IsConnectedTo(pair.Second)));
        }

        [Fact]
        public void ReadsConnectorsOfCurvesAndFittings()
        {
            List<Element> ducts = Ducts(P(10, 0, 0), P(0, 10, 0));
            // A straight duct has two connectors, its start first and its end second: here (0, 0,
            // 0), then (10, 0, 0).
            Assert.Equal(2, MEPConnectors.GetConnectorSet(ducts[0]).Size);
            List<Connector> ends = MEPConnectors.GetConnectors(ducts[0]);
            AssertAt(0, 0, 0, ends[0].Origin);
            AssertAt(10, 0, 0, ends[1].Origin);

            Connector other = MEPConnectors.GetConnectors(ducts[1])[0];
            // The elbow joins the two ducts' start connectors, which both lie at the origin.
            Element elbow = AddMEPFittings.AddElbow(new List<Connector> { ends[0] }, new List<Connector> { other })[0];
            // For a fitting, too, the list and the set form must hold the same connectors in the
            // same order.
            Assert.Equal(MEPConnectors.GetConnectors(elbow), MEPConnectors.GetConnectorSet(elbow));
            AssertJoined(elbow, ends[0], other);
        }

        [Fact]
        public void ConnectorPointIsItsOrigin()
        {
            // The duct runs from the origin to (3, 4, 5), and connector index 1 is its far end, so
            // its single point is (3, 4, 5).
            Connector end = MEPConnectors.GetConnectors(Ducts(P(3, 4, 5))[0])[1];
            Point point = Assert.Single(MEPConnectors.getConnectorPoints(end));
            Assert.Equal((3.0, 4.0, 5.0), (point.X, point.Y, point.Z));
        }

        [Fact]
        public void ConnectorSetHoldsItsList()
        {
            // Two ducts give four connectors. Taking only three checks that a set built from a
            // partial list holds exactly those connectors, in order.
            List<Connector> connectors = Ducts(P(1, 0, 0), P(2, 0, 0)).SelectMany(MEPConnectors.GetConnectors).Take(3).ToList();
            Assert.Equal(connectors, MEPConnectors.CreateConnectorSet(connectors));
        }

        [Fact]
        public void SharedCoordinatesMoveXAndYByTheOrigin()
        {
            doc.ActiveProjectLocation = new ProjectLocation(new XYZ(100, 50, 0));
            Point point = Points.ConvertSharedPoints(P(30, 20, 5));
            Assert.Equal((130.0, 70.0, 5.0), (point.X, point.Y, point.Z));

            var box = Gorilla.Dynaworks.BoundingBox.ConvertSharedBoundingBox(Autodesk.DesignScript.Geometry.BoundingBox.ByCorners(P(10, 20, 0), P(30, 40, 5)));
            Assert.Equal((110.0, 70.0, 0.0), (box.MinPoint.X, box.MinPoint.Y, box.MinPoint.Z));
            Assert.Equal((130.0, 90.0, 5.0), (box.MaxPoint.X, box.MaxPoint.Y, box.MaxPoint.Z));
        }

        [Fact]
        public void FittingsJoinTheirConnectorsPerIndex()
        {
            // Each duct's start connector lies at the origin, so c holds four coincident
            // connectors, from the ducts along +X, +Y, -X and -Y in that order.
            Connector[] c = Ducts(P(1, 0, 0), P(0, 1, 0), P(-1, 0, 0), P(0, -1, 0))
                .Select(d => MEPConnectors.GetConnectors(d)[0]).ToArray();

            // Lists pair by index: c[0] with c[1] goes to the first elbow, and c[2] with c[3] to
            // the second.
            List<Element> elbows = AddMEPFittings.AddElbow(new List<Connector> { c[0], c[2] }, new List<Connector> { c[1], c[3] });
            Assert.Equal(2, elbows.Count);
            AssertJoined(elbows[0], c[0], c[1]);
            AssertJoined(elbows[1], c[2], c[3]);
            // The same connectors are joined again by a tee and then a cross; each assertion
            // checks only the connectors of the fitting just made.
            AssertJoined(Assert.Single(AddMEPFittings.AddTee(new List<Connector> { c[0] }, new List<Connector> { c[1] }, new List<Connector> { c[2] })), c[0], c[1], c[2]);
            AssertJoined(Assert.Single(AddMEPFittings.AddCross(new List<Connector> { c[0] }, new List<Connector> { c[1] }, new List<Connector> { c[2] }, new List<Connector> { c[3] })), c);
        }

        [Theory]
        [InlineData(0, "Duct")]
        [InlineData(1, "Pipe")]
        [InlineData(2, "CableTray")]
        [InlineData(3, "Conduit")]
        public void StraightElementsRunBetweenPairedPoints(int mepType, string kind)
        {
            // starts[i] pairs with finishes[i], so made[1] runs from (0, 5, 0) to (10, 5, 0).
            List<Element> made = CreateMEP.CreateMEPbyPoints(mepType, systemType, type, level, starts, finishes);

            Assert.Equal(2, made.Count);
            var curve = (MEPCurve)made[1].InternalElement;
            // The class name shows which concrete Revit class the kind number selected.
            Assert.Equal(kind, curve.GetType().Name);
            Assert.Equal(type.InternalElement.Id, curve.GetTypeId());
            Assert.Equal(level.InternalElement.Id, curve.LevelId);
            Connector[] ends = curve.ConnectorManager.Connectors.ToArray();
            AssertAt(0, 5, 0, ends[0].Origin);
            AssertAt(10, 5, 0, ends[1].Origin);
        }

        [Theory]
        [InlineData(4, "FlexDuct")]
        [InlineData(5, "FlexPipe")]
        public void FlexElementsRunFromEachPairThroughThePoints(int mepType, string kind)
        {
            // Kinds 4 and 5 give FlexDuct and FlexPipe. Every flex element receives the same list
            // of points between its ends, here only (5, 2, 0).
            List<Element> made = CreateFlexMEP.CreateFlexMEPbyPoints(mepType, systemType, type, level, starts, finishes, new List<Point> { P(5, 2, 0) });

            Assert.Equal(2, made.Count);
            for (int i = 0; i < 2; i++)
            {
                // flex is dynamic so that Points can be read whether the element is a FlexDuct or
                // a FlexPipe.
                dynamic flex = made[i].InternalElement;
                Assert.Equal(kind, flex.GetType().Name);
                Connector[] ends = ((MEPCurve)flex).ConnectorManager.Connectors.ToArray();
                // 5 * i gives Y 0 for the first run and Y 5 for the second.
                AssertAt(0, 5 * i, 0, ends[0].Origin);
                AssertAt(10, 5 * i, 0, ends[1].Origin);
                AssertAt(5, 2, 0, Assert.Single((IList<XYZ>)flex.Points));
            }

            // With empty start and finish lists and the two run starts passed as the point list,
            // one element is still made, and its last connector lies at the last of those points,
            // (0, 5, 0).
            var alone = (MEPCurve)Assert.Single(CreateFlexMEP.CreateFlexMEPbyPoints(mepType, systemType, type, level, new List<Point>(), new List<Point>(), starts)).InternalElement;
            AssertAt(0, 5, 0, alone.ConnectorManager.Connectors.Last().Origin);
        }

        [Theory]
        [InlineData(true, WiringType.Arc)]
        [InlineData(false, WiringType.Chamfer)]
        public void WiresJoinEachConnectorPairInTheView(bool arc, WiringType expected)
        {
            Element view = Pick(doc);
            // c holds duct 0's start (0, 0, 0) and end (10, 0, 0), then duct 1's start (0, 0, 0)
            // and end (0, 10, 0).
            Connector[] c = Ducts(P(10, 0, 0), P(0, 10, 0)).SelectMany(MEPConnectors.GetConnectors).ToArray();

            // The connector lists pair by index, c[1] with c[3] and c[0] with c[2], and each wire
            // gets the single vertex (5, 5, 0). Passing true gives Arc wiring and false gives
            // Chamfer.
            List<Element> wires = CreateWire.CreateWirebyPoints(0, view, type, arc,
                new List<Connector> { c[1], c[0] }, new List<Connector> { c[3], c[2] }, new List<Point> { P(5, 5, 0) });

            Assert.Equal(2, wires.Count);
            var wire = (Wire)wires[0].InternalElement;
            Assert.Equal(expected, wire.WiringType);
            Assert.Equal(view.InternalElement.Id, wire.OwnerViewId);
            Assert.Equal(type.InternalElement.Id, wire.GetTypeId());
            Assert.Equal(1, wire.NumberOfVertices);
            AssertAt(5, 5, 0, wire.GetVertex(0));
            AssertJoined(wires[0], c[1], c[3]);
        }

        [Theory]
        [InlineData(0, "PipingSystem")]
        [InlineData(1, "MechanicalSystem")]
        public void CreatesSystemsOfTypeAndName(int kind, string expected)
        {
            // Kind 0 makes a PipingSystem and kind 1 a MechanicalSystem. The system takes its type
            // and name from the arguments and must resolve in doc under its own id.
            var system = (MEPSystem)MEPSystems.CreateSystem(kind, systemType, "Main").InternalElement;
            Assert.Equal(expected, system.GetType().Name);
            Assert.Equal(systemType.InternalElement.Id, system.GetTypeId());
            Assert.Equal("Main", system.Name);
            Assert.Same(system, doc.GetElement(system.Id));
        }

        [Fact]
        public void SystemsTakeAndReleaseConnectors()
        {
            var system = (MEPSystem)MEPSystems.CreateSystem(1, systemType, "Supply").InternalElement;
            List<Connector> ends = MEPConnectors.GetConnectors(Ducts(P(10, 0, 0))[0]);

            // AddToSystem and RemoveSystem both return the system they were given. Added
            // connectors appear in order and report the system back.
            Assert.Same(system, MEPSystems.AddToSystem(system, MEPConnectors.CreateConnectorSet(ends)));
            Assert.Equal(ends, system.Connectors);
            Assert.Same(system, ends[0].MEPSystem);

            // Removing only the first connector leaves the second in place and clears the first
            // connector's MEPSystem.
            Assert.Same(system, MEPSystems.RemoveSystem(system, MEPConnectors.CreateConnectorSet(ends.Take(1).ToList())));
            Assert.Equal(ends.Skip(1), system.Connectors);
            Assert.Null(ends[0].MEPSystem);
        }

        [Fact]
        public void DividesASystemByWhatJoinsItsConnectors()
        {
            var system = (MEPSystem)MEPSystems.CreateSystem(1, systemType, "Supply").InternalElement;
            List<Element> ducts = Ducts(P(10, 0, 0), P(0, 10, 0));
            List<Connector> first = MEPConnectors.GetConnectors(ducts[0]);
            List<Connector> second = MEPConnectors.GetConnectors(ducts[1]);
            // Both unjoined ducts are put into one system, so it holds four connectors from two
            // separate networks.
            MEPSystems.AddToSystem(system, MEPConnectors.CreateConnectorSet(first.Concat(second).ToList()));

            // Dividing keeps the first duct's connectors in the original system and moves the
            // second duct's connectors into a new system of the same class, which is added to doc.
            Assert.Same(system, MEPSystems.DivideSystem(system));
            Assert.Equal(first, system.Connectors);
            MEPSystem part = second[0].MEPSystem;
            Assert.NotSame(system, part);
            Assert.IsType(system.GetType(), part);
            Assert.Equal(second, part.Connectors);
            Assert.Same(part, doc.GetElement(part.Id));

            // Joined by an elbow, the two ducts make one network, which stays whole.
            AddMEPFittings.AddElbow(new List<Connector> { first[0] }, new List<Connector> { second[0] });
            // Adding the moved connectors back gives the original system all four connectors
            // again, now joined through the elbow.
            MEPSystems.AddToSystem(system, part.Connectors);
            Assert.Same(system, MEPSystems.DivideSystem(system));
            Assert.Equal(4, system.Connectors.Size);
        }

        [Theory]
        [InlineData(0, "Pipe")]
        [InlineData(1, "Duct")]
        public void PlaceholdersRunBetweenPairedPoints(int mepType, string kind)
        {
            // This returns ids rather than wrapped elements. Here kind 0 is Pipe and kind 1 is
            // Duct, the reverse of CreateMEPbyPoints, where 0 is Duct and 1 is Pipe.
            List<ElementId> ids = CreatePlaceholder.PipePlaceholderbyPoints(mepType, systemType, type, level, starts, finishes);

            Assert.Equal(2, ids.Count);
            var placeholder = (MEPCurve)doc.GetElement(ids[1]);
            Assert.Equal(kind, placeholder.GetType().Name);
            Assert.True(placeholder.IsPlaceholder);
            Assert.Equal(systemType.InternalElement.Id, placeholder.SystemTypeId);
            AssertAt(10, 5, 0, placeholder.ConnectorManager.Connectors.Last().Origin);
        }

        [Fact]
        public void JoinsPlaceholdersAtTheirNearestEnds()
        {
            // The tee and the cross get null for their extra element, so each call joins just two
            // placeholders.
            var joins = new Func<Element, Element, List<ElementId>>[]
            {
                CreatePlaceholder.AddPlaceholderElbow,
                (a, b) => CreatePlaceholder.AddPlaceholderTee(a, b, null),
                (a, b) => CreatePlaceholder.AddPlaceholderCross(a, b, null)
            };
            foreach (var join in joins)
            {
                // A fresh pair is made on each pass so that the joins do not affect one another.
                // The first runs from (0, 0, 0) to (10, 0, 0) and the second from (10, 10, 0) to
                // (10, 1, 0). Their finishes lie 1 apart, so connector 1 of each must be joined,
                // and neither start connector.
                MEPCurve[] placeholders = CreatePlaceholder.PipePlaceholderbyPoints(0, systemType, type, level,
                    new List<Point> { P(0, 0, 0), P(10, 10, 0) }, new List<Point> { P(10, 0, 0), P(10, 1, 0) })
                    .Select(id => (MEPCurve)doc.GetElement(id)).ToArray();

                // Each join returns an empty id list even though the connection is made.
                Assert.Empty(join(placeholders[0].ToDSType(true), placeholders[1].ToDSType(true)));

                Connector[] first = placeholders[0].ConnectorManager.Connectors.ToArray();
                Connector[] second = placeholders[1].ConnectorManager.Connectors.ToArray();
                Assert.True(first[1].IsConnectedTo(second[1]));
                Assert.False(first[0].IsConnectedTo(second[1]) || first[1].IsConnectedTo(second[0]));
            }
        }

        [Theory]
        [InlineData(0, "Pipe")]
        [InlineData(1, "Duct")]
        public void ConvertsPlaceholdersToRealElements(int mepType, string kind)
        {
            List<ElementId> ids = CreatePlaceholder.PipePlaceholderbyPoints(mepType, systemType, type, level, starts, finishes);
            List<Element> placeholders = ids.Select(id => doc.GetElement(id).ToDSType(true)).ToList();

            // Kind 0 placeholders go through the pipe converter and kind 1 through the duct
            // converter.
            List<Element> made = mepType == 0 ? ConvertPlaceholder.ConvertPipePlaceholders(placeholders) : ConvertPlaceholder.ConvertDuctPlaceholders(placeholders);

            Assert.Equal(2, made.Count);
            // After conversion the placeholder ids no longer resolve in doc; the new curves keep
            // the type and both end points.
            Assert.All(ids, id => Assert.Null(doc.GetElement(id)));
            var curve = (MEPCurve)made[1].InternalElement;
            Assert.Equal(kind, curve.GetType().Name);
            Assert.False(curve.IsPlaceholder);
            Assert.Equal(type.InternalElement.Id, curve.GetTypeId());
            AssertAt(0, 5, 0, curve.ConnectorManager.Connectors.First().Origin);
            AssertAt(10, 5, 0, curve.ConnectorManager.Connectors.Last().Origin);
        }

        [Fact]
        public void UnknownKindsMakeNothing()
        {
            var points = new List<Point> { P(0, 0, 0) };
            // Kind 7 matches none of the known kinds, so the creators return empty lists and
            // CreateSystem returns null rather than throwing.
            Assert.Empty(CreateMEP.CreateMEPbyPoints(7, systemType, type, level, points, points));
            Assert.Empty(CreateFlexMEP.CreateFlexMEPbyPoints(7, systemType, type, level, points, points, points));
            Assert.Empty(CreatePlaceholder.PipePlaceholderbyPoints(7, systemType, type, level, points, points));
            Assert.Null(MEPSystems.CreateSystem(7, systemType, "None"));
        }

        [Fact]
        public void ShorterListsDecideTheCount()
        {
            // Three starts and two finishes make two ducts; the third start, (0, 2, 0), is left
            // unused.
            List<Element> ducts = CreateMEP.CreateMEPbyPoints(0, systemType, type, level,
                new List<Point> { P(0, 0, 0), P(0, 1, 0), P(0, 2, 0) }, new List<Point> { P(1, 0, 0), P(1, 1, 0) });
            Assert.Equal(2, ducts.Count);

            List<Connector> c = ducts.SelectMany(MEPConnectors.GetConnectors).ToList();
            // The elbow gets lists of two connectors and one connector and makes a single elbow.
            Assert.Single(AddMEPFittings.AddElbow(c.Take(2).ToList(), c.Skip(2).Take(1).ToList()));
            // The tee, with lists of two, one and two connectors, is expected to throw
            // IndexOutOfRangeException instead.
            Assert.Throws<IndexOutOfRangeException>(() => AddMEPFittings.AddTee(c.Take(2).ToList(), c.Take(1).ToList(), c.Take(2).ToList()));
        }

        [Fact]
        public void ElementsWithoutConnectorsGiveNone()
        {
            // A FamilyInstance and a plain element, neither of which has connectors. The set form
            // of the node gives null and the list form gives an empty list.
            foreach (var element in new Autodesk.Revit.DB.Element[] { new FamilyInstance(), new Autodesk.Revit.DB.Element() })
            {
                Element wrapped = doc.Add(element).ToDSType(true);
                Assert.Null(MEPConnectors.GetConnectorSet(wrapped));
                Assert.Empty(MEPConnectors.GetConnectors(wrapped));
            }
        }
    }
}
