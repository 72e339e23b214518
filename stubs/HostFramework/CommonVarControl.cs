// Stand-in for the scheduler's common variable controls: parameters that hold either a literal
// or a variable of the method's pool bound in its place, and the small editor controls that
// show and change them (a caption, an editor for the literal, a drop-down of the pool's
// variables and a units label).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.VariablesInterfaces;

namespace CaliperLifeSciences.Shared.CommonVarControl
{
    /// <summary>
    /// A literal kept as invariant text, or a bound variable. Reads and writes of the value go to
    /// the bound variable when there is one.
    /// </summary>
    public abstract class CVariableParam
    {
        private const string TAG_VARIABLE = "Variable";
        private const string TAG_VALUE = "Value";
        protected static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        private string m_Literal;

        protected CVariableParam()
        {
            m_Literal = Normalize(string.Empty);
        }

        public IVVariable AssociatedVariable { get; set; }
        public IVVariablesPool VariablesPoolToUse { get; set; }
        /// <summary>Only a bound variable is meaningful; the literal is not offered for editing.</summary>
        public bool VariableOnly { get; set; }

        /// <summary>The literal, as text.</summary>
        public string LiteralText
        {
            get { return m_Literal; }
            set { m_Literal = Normalize(value ?? string.Empty); }
        }

        protected virtual string Normalize(string text)
        {
            return text;
        }

        protected string CurrentText
        {
            get
            {
                if (AssociatedVariable == null)
                    return m_Literal;
                return Convert.ToString(AssociatedVariable.Value, Invariant) ?? string.Empty;
            }
            set
            {
                if (AssociatedVariable != null)
                    AssociatedVariable.Value = value;
                else
                    m_Literal = value;
            }
        }

        protected void CopyInto(CVariableParam target)
        {
            target.m_Literal = m_Literal;
            target.AssociatedVariable = AssociatedVariable;
        }

        protected bool SameAs(CVariableParam other)
        {
            string mine = AssociatedVariable == null ? null : AssociatedVariable.Designation;
            string theirs = other.AssociatedVariable == null ? null : other.AssociatedVariable.Designation;
            return mine == theirs && m_Literal == other.m_Literal;
        }

        /// <summary>A bound variable is saved by its designation.</summary>
        public void Save(ref IGPersistObject aPersistObject)
        {
            aPersistObject.SaveStringField(TAG_VARIABLE, AssociatedVariable == null ? string.Empty : AssociatedVariable.Designation);
            aPersistObject.SaveStringField(TAG_VALUE, m_Literal);
        }

        /// <summary>A saved variable is found again by designation in VariablesPoolToUse.</summary>
        public void Load(ref IGPersistObject aPersistObject)
        {
            string designation = aPersistObject.LoadStringField(TAG_VARIABLE);
            AssociatedVariable = designation.Length == 0 || VariablesPoolToUse == null ? null : VariablesPoolToUse.GetVariable(designation);
            LiteralText = aPersistObject.LoadStringField(TAG_VALUE);
        }
    }

    public class CStringParam : CVariableParam
    {
        public string IVStringVariable_Value
        {
            get { return CurrentText; }
            set { CurrentText = value ?? string.Empty; }
        }

        public void CopyTo(ref CStringParam target) { CopyInto(target); }
        public bool CompareTo(ref CStringParam other) { return SameAs(other); }
    }

    public class CBooleanParam : CVariableParam
    {
        protected override string Normalize(string text)
        {
            return ToBool(text).ToString(Invariant);
        }

        private static bool ToBool(string text)
        {
            bool value;
            return bool.TryParse(text, out value) && value;
        }

        public bool IVBooleanVariable_Value
        {
            get { return ToBool(CurrentText); }
            set { CurrentText = value.ToString(Invariant); }
        }

        public void CopyTo(ref CBooleanParam target) { CopyInto(target); }
        public bool CompareTo(CBooleanParam other) { return SameAs(other); }
    }

    public class CSingleParam : CVariableParam
    {
        protected override string Normalize(string text)
        {
            return ToSingle(text).ToString("R", Invariant);
        }

        private static float ToSingle(string text)
        {
            float value;
            return float.TryParse(text, NumberStyles.Float, Invariant, out value) ? value : 0f;
        }

        public float IVSingleVariable_Value
        {
            get { return ToSingle(CurrentText); }
            set { CurrentText = value.ToString("R", Invariant); }
        }

        public void CopyTo(ref CSingleParam target) { CopyInto(target); }
        public bool CompareTo(ref CSingleParam other) { return SameAs(other); }
    }

    /// <summary>A duration in whole seconds.</summary>
    public class CTimeParam : CVariableParam
    {
        protected override string Normalize(string text)
        {
            return ToLong(text).ToString(Invariant);
        }

        private static long ToLong(string text)
        {
            long value;
            return long.TryParse(text, NumberStyles.Integer, Invariant, out value) ? value : 0;
        }

        public long IVLongVariable_Value
        {
            get { return ToLong(CurrentText); }
            set { CurrentText = value.ToString(Invariant); }
        }

        public void CopyTo(ref CTimeParam target) { CopyInto(target); }
        public bool CompareTo(ref CTimeParam other) { return SameAs(other); }
    }

    /// <summary>
    /// Caption, literal editor, variable drop-down and units. The first drop-down entry is empty:
    /// no variable, the literal counts.
    /// </summary>
    public abstract class CVarGUIBase : UserControl
    {
        private readonly Label m_Caption = new Label();
        private readonly Label m_Units = new Label();
        private readonly ComboBox m_Variables = new ComboBox();
        private readonly List<IVVariable> m_PoolVariables = new List<IVVariable>();
        protected readonly Control m_Editor;
        private CVariableParam m_Param;

        protected CVarGUIBase(Control editor)
        {
            m_Editor = editor;
            m_Variables.DropDownStyle = ComboBoxStyle.DropDownList;
            m_Variables.SelectedIndexChanged += delegate { m_Editor.Enabled = m_Variables.SelectedIndex <= 0 && (m_Param == null || !m_Param.VariableOnly); };
            m_Caption.TextAlign = ContentAlignment.MiddleLeft;
            m_Units.TextAlign = ContentAlignment.MiddleLeft;
            Controls.AddRange(new Control[] { m_Caption, m_Editor, m_Variables, m_Units });
            Size = new Size(280, 28);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int left = 24, captionWidth = 56, unitsWidth = 24;
            int rest = Math.Max(60, Width - left - captionWidth - unitsWidth - 8);
            m_Caption.SetBounds(left, 2, captionWidth, 22);
            m_Editor.SetBounds(left + captionWidth, 2, rest / 2, 22);
            m_Variables.SetBounds(left + captionWidth + rest / 2 + 4, 2, rest - rest / 2 - 4, 22);
            m_Units.SetBounds(Width - unitsWidth - 2, 2, unitsWidth, 22);
        }

        public override string Text
        {
            get { return m_Caption.Text; }
            set { m_Caption.Text = value; }
        }

        public string Units
        {
            set { m_Units.Text = value; }
        }

        public IVVariablesPoolGUI VariablesPoolGUIToUse
        {
            set
            {
                m_PoolVariables.Clear();
                if (value != null)
                    m_PoolVariables.AddRange(value.GetAllVariables());
                ShowParam();
            }
        }

        /// <summary>The literal as the editor shows it.</summary>
        protected virtual string EditorText
        {
            get { return m_Editor.Text; }
            set { m_Editor.Text = value; }
        }

        protected IVVariable SelectedVariable
        {
            get
            {
                if (m_Variables.SelectedIndex <= 0)
                    return null;
                string designation = (string)m_Variables.SelectedItem;
                IVVariable found = m_PoolVariables.Find(v => v.Designation == designation);
                if (found == null && m_Param != null && m_Param.AssociatedVariable != null && m_Param.AssociatedVariable.Designation == designation)
                    found = m_Param.AssociatedVariable;
                return found;
            }
        }

        protected void Attach(CVariableParam param)
        {
            m_Param = param;
            ShowParam();
        }

        protected CVariableParam AttachedParam
        {
            get { return m_Param; }
        }

        private void ShowParam()
        {
            m_Variables.Items.Clear();
            m_Variables.Items.Add(string.Empty);
            foreach (IVVariable variable in m_PoolVariables)
                m_Variables.Items.Add(variable.Designation);
            if (m_Param == null)
            {
                m_Variables.SelectedIndex = 0;
                return;
            }
            EditorText = m_Param.LiteralText;
            IVVariable bound = m_Param.AssociatedVariable;
            if (bound != null && !m_Variables.Items.Contains(bound.Designation))
                m_Variables.Items.Add(bound.Designation);
            m_Variables.SelectedIndex = bound == null ? 0 : m_Variables.Items.IndexOf(bound.Designation);
            m_Editor.Enabled = bound == null && !m_Param.VariableOnly;
        }

        /// <summary>Writes the edits back into the attached param.</summary>
        public void ValidateChanges()
        {
            if (m_Param == null)
                return;
            m_Param.AssociatedVariable = SelectedVariable;
            if (m_Param.AssociatedVariable == null)
                m_Param.LiteralText = EditorText;
        }
    }

    public class StringVarGUI : CVarGUIBase
    {
        public StringVarGUI() : base(new TextBox()) { }

        public void AttachTo(ref CStringParam param) { Attach(param); }

        public CStringParam getCurrentParam
        {
            get { return (CStringParam)AttachedParam; }
        }

        /// <summary>The editor's text, or "Var=" and the designation when a variable is chosen.</summary>
        public string Value
        {
            get { return SelectedVariable != null ? "Var=" + SelectedVariable.Designation : m_Editor.Text; }
            set { m_Editor.Text = value; }
        }
    }

    public class BooleanVarGUI : CVarGUIBase
    {
        public BooleanVarGUI() : base(new CheckBox()) { }

        protected override string EditorText
        {
            get { return ((CheckBox)m_Editor).Checked.ToString(CultureInfo.InvariantCulture); }
            set { ((CheckBox)m_Editor).Checked = value == bool.TrueString; }
        }

        public void AttachTo(ref CBooleanParam param) { Attach(param); }
    }

    public class SingleVarGUI : CVarGUIBase
    {
        private short m_DecimalPlaces = 2;

        public SingleVarGUI() : base(new TextBox()) { }

        public short decimalPlaces
        {
            set { m_DecimalPlaces = value; if (AttachedParam != null) EditorText = AttachedParam.LiteralText; }
        }

        protected override string EditorText
        {
            get { return m_Editor.Text; }
            set
            {
                float number;
                m_Editor.Text = float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                    ? number.ToString("F" + m_DecimalPlaces, CultureInfo.InvariantCulture) : value;
            }
        }

        public void AttachTo(ref CSingleParam param) { Attach(param); }
    }

    /// <summary>The literal is edited in whole seconds.</summary>
    public class TimeVarGUI : CVarGUIBase
    {
        public TimeVarGUI() : base(new TextBox()) { }

        public void AttachTo(ref CTimeParam param) { Attach(param); }
    }
}
