/*
 * Exercises the deck layout editor's MaterialHandlingController without a scheduler. Materials are
 * placed through AddOrMoveMaterialInLayout into one shared VariablePool, read back as position
 * labels, and looked up by name. Each test builds a controller with NewDeck, which picks the deck
 * size through the static CDeviceControl.TypeIsZephyr before construction and records the
 * MaterialAdded and MaterialDragDropCompleted notices in m_Notices. Drags are driven by finding
 * screen points with ucLayout.PositionAt and calling the control's protected mouse handlers by
 * reflection. Dispose sets TypeIsZephyr back to false, because it is static and would otherwise
 * carry the small deck into later tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CaliperLifeSciences.iLinkPro.Variables;
using CaliperLifeSciences.Maestro.AEMaestroDeckControl;
using CaliperLifeSciences.Shared.Consumables;
using CaliperLifeSciences.Shared.MaterialInterface;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using Xunit;

namespace MaestroDCC.Tests
{
    /// <summary>The deck layout editor's part: materials placed on the deck's numbered positions.</summary>
    public class DeckLayoutTests : System.IDisposable
    {
        /// <summary>
        /// Every placed material is built on this one plate consumable, so materials differ only in
        /// name and position.
        /// </summary>
        private static readonly clsConsumable Plate = new clsConsumable { ConsumableID = "P96", ConsumableName = "Plate96", Category = "Plate", Density = "96" };
        /// <summary>
        /// Shared by every deck a test builds; Place and PositionOf both pass it as the pool, and
        /// Place always uses the layout name Deck.
        /// </summary>
        private readonly VariablePool m_Layout = new VariablePool();
        /// <summary>
        /// Filled by the handlers NewDeck attaches; tests check the last entry to see the most
        /// recent notice.
        /// </summary>
        private readonly List<string> m_Notices = new List<string>();

        /// <summary>A controller hosted in an editor window, as the editor does.</summary>
        private MaterialHandlingController NewDeck(bool smallDeck)
        {
            // Set before construction; the tests expect 5 positions a row when this is false and 4
            // when it is true.
            CDeviceControl.TypeIsZephyr = smallDeck;
            MaterialHandlingController deck = new MaterialHandlingController();
            deck.Designator = "Maestro";
            deck.VariablePool = m_Layout;
            // others is appended exactly as given, so a notice reads "Plate3 added at 8, Plate2"
            // when Plate2 already sits at 8, and only "Plate4 added at 7" when nothing does.
            deck.MaterialAdded += (designator, position, material, found, others) => m_Notices.Add(material.Name + " added at " + position + others);
            deck.MaterialDragDropCompleted += (source, x, y) => m_Notices.Add("drag complete at " + x + ", " + y);
            Panel editor = new Panel();
            editor.Controls.Add((Control)deck.MaterialLayoutUC);
            new Form().Controls.Add(editor);
            return deck;
        }

        private void Place(MaterialHandlingController deck, string name, float position)
        {
            IVVariablesPool layout = m_Layout;
            string layoutName = "Deck";
            IDvMaterial material = new Material(name, "", Plate);
            // The ref parameters need these locals. Placing a name that is already in the layout
            // moves that material rather than adding a second one, as the first test shows.
            deck.AddOrMoveMaterialInLayout(ref layout, ref layoutName, ref position, ref material);
        }

        private static string[] Listing(MaterialHandlingController deck)
        {
            deck.UpdateAllPositions();
            // Materials are listed in the controller's own order, which the tests expect to put a
            // moved material last.
            return deck.MaterialsPlacedInLayout.Select(m => m.Name + " " + ((Material)m).Position).ToArray();
        }

        private short PositionOf(MaterialHandlingController deck, string name)
        {
            IVVariablesPool layout = m_Layout;
            // Gives -1 for a name that is not placed in the pool.
            return deck.getLogicalPositionForMaterialInPool(ref layout, ref name);
        }

        [Fact]
        public void TwoMaterialsArePlacedListedAndOneIsMoved()
        {
            MaterialHandlingController deck = NewDeck(false);
            Place(deck, "Plate1", 7);
            Place(deck, "Tips1", 14);
            // On the large deck, position p is row (p-1)/5 and column (p-1)%5+1. So 7 gives row 1
            // and column 2 (B2), and 14 gives row 2 and column 4 (C4).
            Assert.Equal(new[] { "Plate1 Position B2", "Tips1 Position C4" }, Listing(deck));

            Place(deck, "Plate1", 20);
            // Moving Plate1 to 20 gives row 3 and column 5 (D5). Plate1 keeps a single entry, now
            // listed after Tips1.
            Assert.Equal(new[] { "Tips1 Position C4", "Plate1 Position D5" }, Listing(deck));
            Assert.Equal(20, PositionOf(deck, "Plate1"));
            Assert.Equal(-1, PositionOf(deck, "NotPlaced"));
        }

        /// <summary>
        /// The large deck has 5 positions a row, so 5 ends row A and 6 starts row B. The small deck
        /// has 4 a row, so 5 is B1, and 12 gives (12-1)/4 = 2 (row C) and (12-1)%4+1 = 4, which is
        /// C4.
        /// </summary>
        [Theory]
        [InlineData(false, 5, "A5")]
        [InlineData(false, 6, "B1")]
        [InlineData(true, 5, "B1")]
        [InlineData(true, 12, "C4")]
        public void PositionsCountRowByRowOnBothDecks(bool smallDeck, int position, string label)
        {
            MaterialHandlingController deck = NewDeck(smallDeck);
            Place(deck, "Plate1", position);
            Assert.Equal(new[] { "Plate1 Position " + label }, Listing(deck));
            Assert.Equal(position, PositionOf(deck, "Plate1"));
        }

        public void Dispose()
        {
            // TypeIsZephyr is static, so it is reset here; xUnit calls Dispose after every test.
            CDeviceControl.TypeIsZephyr = false;
        }

        [Fact]
        public void TheAddedNoticeNamesThePlacedMaterialAndOnlyThoseAlreadyAtItsPosition()
        {
            MaterialHandlingController deck = NewDeck(false);
            Place(deck, "Plate1", 6);
            Place(deck, "Plate2", 8);
            Place(deck, "Plate3", 8);
            // Plate1 at 6 is not named, because only materials already at position 8 are listed.
            Assert.Equal("Plate3 added at 8, Plate2", m_Notices.Last());

            // A drag of Plate1 is pending when another material is placed.
            deck.UpdateAllPositions();
            // Only a press, with no release, so Plate1 is still held when Plate4 goes to 7, and
            // the notice for 7 must not name it.
            Mouse(((MaterialHandling)deck.MaterialLayoutUC).ucLayout1, "OnMouseDown", 6, 0);
            Place(deck, "Plate4", 7);
            Assert.Equal("Plate4 added at 7", m_Notices.Last());
        }

        private static void Mouse(ucLayout layout, string what, int position, int offDeck)
        {
            // Scans a 300 by 300 pixel grid for the first point that PositionAt maps to the
            // position; First throws if no such point exists.
            System.Drawing.Point point = (from x in Enumerable.Range(0, 300) from y in Enumerable.Range(0, 300)
                                          where layout.PositionAt(x, y) == position select new System.Drawing.Point(x, y)).First();
            // OnMouseDown and OnMouseUp are protected members of Control, so they are invoked by
            // reflection with a left-button event. offDeck shifts both coordinates, and 1000 puts
            // the point outside the layout.
            typeof(Control).GetMethod(what, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(layout, new object[] { new MouseEventArgs(MouseButtons.Left, 1, point.X + offDeck, point.Y + offDeck, 0) });
        }

        [Fact]
        public void AMaterialDraggedOffTheDeckEndsTheDragAndStaysPlaced()
        {
            MaterialHandlingController deck = NewDeck(false);
            Place(deck, "Plate1", 7);
            deck.UpdateAllPositions();
            ucLayout layout = ((MaterialHandling)deck.MaterialLayoutUC).ucLayout1;

            Mouse(layout, "OnMouseDown", 7, 0);
            Mouse(layout, "OnMouseUp", 7, 1000);

            // Releasing off the deck reports the drop at -9999, -9999 and leaves Plate1 where it
            // was, at 7.
            Assert.Equal("drag complete at -9999, -9999", m_Notices.Last());
            Assert.Equal(7, PositionOf(deck, "Plate1"));
        }
    }
}
