// Stand-in for the instrument maker's deck control: a grid of numbered deck positions (4 rows by
// 5 on the larger deck, 3 by 4 on the smaller), each showing the variables of the layout pool
// placed there. A press on an occupied position selects it, dragging it elsewhere on the deck
// moves it, dragging it off the deck deletes it, and its context menu edits or removes it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CaliperLifeSciences.Shared.VariablesInterfaces;

namespace CaliperLifeSciences.Maestro.AEMaestroDeckControl
{
    public class ucLayout : UserControl
    {
        public delegate void delegateNewDeckItem(int plateLocation);
        public delegate void delegateSelectDeckItem(int plateLocation);
        public delegate void delegateMoveDeckItem(int index, int x, int y, int plateLocation);
        public delegate void delegateDeleteDeckItem(string instrumentName, int plateLocation, string materialName, bool isRemoveFromCurrentLocation);
        public delegate void delegateEditDeckItem(string instrumentName, int plateNumber, string materialName);

        public event delegateNewDeckItem EventNewDeckItem;
        public event delegateSelectDeckItem EventSelectDeckItem;
        public event delegateMoveDeckItem EventMoveDeckItem;
        public event delegateDeleteDeckItem EventDeleteDeckItem;
        public event delegateEditDeckItem EventEditDeckItem;

        private const int MARGIN = 4;
        private const int LABEL_HEIGHT = 20;
        private int m_Rows = 4;
        private int m_Columns = 5;
        private IVVariablesPool m_Pool;
        private readonly Dictionary<int, List<string>> m_Names = new Dictionary<int, List<string>>();
        private string m_LabelText = string.Empty;
        private bool m_LabelVisible;
        private int m_PressedPosition = -1;

        public ucLayout()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        public bool IsZephyrPlatForm { get; set; }
        public bool SelectOnly { get; set; }
        public bool ShowDetails { get; set; }

        public BorderStyle SetMaestroDeckPanelBorderStyle
        {
            set { BorderStyle = value; }
        }

        public int NumberOfPositions
        {
            get { return m_Rows * m_Columns; }
        }

        public void DisplayAsZephyr()
        {
            m_Rows = 3;
            m_Columns = 4;
            Size = new Size(208, 172);
            Invalidate();
        }

        public void DisplayAsSciclone()
        {
            m_Rows = 4;
            m_Columns = 5;
            Size = new Size(256, 216);
            Invalidate();
        }

        public IVVariablesPool VariablesPoolToUse
        {
            set { m_Pool = value; }
        }

        public bool LabelVisible
        {
            set { m_LabelVisible = value; Invalidate(); }
        }

        public string LabelText
        {
            set { m_LabelText = value ?? string.Empty; Invalidate(); }
        }

        private IEnumerable<IVVariable> VariablesAt(int plateLocation)
        {
            if (m_Pool == null)
                yield break;
            foreach (IVVariable variable in m_Pool.GetAllVariables())
            {
                IVDeckElementVariable element = variable as IVDeckElementVariable;
                if (element != null && element.Value != null
                    && (element.Value.RowOnDeck - 1) * m_Columns + element.Value.ColumnOnDeck == plateLocation)
                    yield return variable;
            }
        }

        /// <summary>The variable placed at the position, or null.</summary>
        public IVVariable DeckItem(int plateLocation)
        {
            foreach (IVVariable variable in VariablesAt(plateLocation))
                return variable;
            return null;
        }

        public void UpdatePosition(int plateLocation)
        {
            List<string> names = new List<string>();
            foreach (IVVariable variable in VariablesAt(plateLocation))
                names.Add(variable.Designation);
            m_Names[plateLocation] = names;
            Invalidate();
        }

        public void RefreshLayout()
        {
            for (int position = 1; position <= NumberOfPositions; position++)
                UpdatePosition(position);
        }

        public void DeleteMaterialNameFromContextMenu(string materialName, int plateLocation)
        {
            if (m_Names.ContainsKey(plateLocation))
                m_Names[plateLocation].Remove(materialName);
            Invalidate();
        }

        private Rectangle CellBounds(int plateLocation)
        {
            int top = m_LabelVisible ? LABEL_HEIGHT : MARGIN;
            int width = (ClientSize.Width - 2 * MARGIN) / m_Columns;
            int height = (ClientSize.Height - top - MARGIN) / m_Rows;
            int index = plateLocation - 1;
            return new Rectangle(MARGIN + index % m_Columns * width, top + index / m_Columns * height, width, height);
        }

        /// <summary>The position under the point, or -1 off the deck.</summary>
        public int PositionAt(float x, float y)
        {
            for (int position = 1; position <= NumberOfPositions; position++)
                if (CellBounds(position).Contains((int)x, (int)y))
                    return position;
            return -1;
        }

        /// <summary>Places the material being dragged at the position under the point.</summary>
        public void DragDropMaterial(ref float x, ref float y)
        {
            int position = PositionAt(x, y);
            if (position > 0 && EventNewDeckItem != null)
                EventNewDeckItem(position);
        }

        private string FirstName(int plateLocation)
        {
            List<string> names;
            return m_Names.TryGetValue(plateLocation, out names) && names.Count > 0 ? names[0] : null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int position = PositionAt(e.X, e.Y);
            string name = position > 0 ? FirstName(position) : null;
            m_PressedPosition = -1;
            if (name == null)
                return;
            if (e.Button == MouseButtons.Right)
            {
                ContextMenu menu = new ContextMenu();
                foreach (string entry in m_Names[position].ToArray())
                {
                    string material = entry;
                    menu.MenuItems.Add("Edit " + material, delegate { if (EventEditDeckItem != null) EventEditDeckItem(m_LabelText, position, material); });
                    menu.MenuItems.Add("Remove " + material, delegate { if (EventDeleteDeckItem != null) EventDeleteDeckItem(m_LabelText, position, material, true); });
                }
                menu.Show(this, e.Location);
                return;
            }
            m_PressedPosition = position;
            if (EventSelectDeckItem != null)
                EventSelectDeckItem(position);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            int from = m_PressedPosition;
            m_PressedPosition = -1;
            if (from < 0 || SelectOnly)
                return;
            int to = PositionAt(e.X, e.Y);
            if (to < 0)
            {
                if (EventDeleteDeckItem != null)
                    EventDeleteDeckItem(m_LabelText, from, FirstName(from), false);
            }
            else if (to != from)
            {
                if (EventMoveDeckItem != null)
                    EventMoveDeckItem(0, e.X, e.Y, to);
                if (EventNewDeckItem != null)
                    EventNewDeckItem(to);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_LabelVisible)
                e.Graphics.DrawString(m_LabelText, Font, Brushes.Black, MARGIN, 3);
            for (int position = 1; position <= NumberOfPositions; position++)
            {
                Rectangle cell = CellBounds(position);
                cell.Inflate(-2, -2);
                List<string> names;
                bool occupied = m_Names.TryGetValue(position, out names) && names.Count > 0;
                e.Graphics.FillRectangle(occupied ? Brushes.LightSteelBlue : Brushes.WhiteSmoke, cell);
                e.Graphics.DrawRectangle(Pens.Gray, cell);
                string text = position.ToString();
                if (occupied && ShowDetails)
                    text += "\n" + string.Join("\n", names.ToArray());
                e.Graphics.DrawString(text, Font, Brushes.Black, cell);
            }
        }
    }
}
