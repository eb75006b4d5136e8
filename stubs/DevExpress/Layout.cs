// Stand-in for DevExpress layout control and validation provider: controls stay where the designer put
// them, each layout item's text is shown as a label beside its control.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, Custom }

    public class BaseLayoutItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public bool TextVisible { get; set; } = true;
        public Point Location { get; set; }
        public Size Size { get; set; }
        public Size TextSize { get; set; }
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public bool AllowHotTrack { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
        public ContentAlignment ControlAlignment { get; set; }
        public bool TrimClientAreaToControl { get; set; }
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
    }

    public class OptionsItemText
    {
        public int TextToControlDistance { get; set; }
    }

    public class LayoutItemCollection : List<BaseLayoutItem>
    {
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public LayoutItemCollection Items { get; } = new LayoutItemCollection();
        public Utils.DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public bool GroupBordersVisible { get; set; } = true;
        public OptionsItemText OptionsItemText { get; } = new OptionsItemText();
    }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    /// <summary>
    /// Hosts the controls at their designer locations and labels them with their items' text.
    /// </summary>
    public class LayoutControl : Panel, ISupportInitialize
    {
        public LayoutControlGroup Root { get; set; }
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();

        public void BeginInit() { }

        /// <summary>
        /// Only labels are added. Item Location, Size, MinSize, MaxSize and empty-space items are
        /// never applied, so controls keep their own bounds, unlike LayoutControl, which sizes and
        /// places them from its items.
        /// </summary>
        public void EndInit()
        {
            AddLabels(Root);
        }

        private void AddLabels(LayoutControlGroup group)
        {
            if (group == null)
            {
                return;
            }
            foreach (BaseLayoutItem item in group.Items)
            {
                LayoutControlItem ci = item as LayoutControlItem;
                if (ci != null && ci.Control != null && ci.TextVisible && !string.IsNullOrEmpty(ci.Text))
                {
                    int width = Math.Max(ci.TextSize.Width, 76);
                    Controls.Add(new Label
                    {
                        Text = ci.Text,
                        Location = new Point(ci.Control.Left - width - 4, ci.Control.Top + 3),
                        Size = new Size(width, 16)
                    });
                }
                AddLabels(item as LayoutControlGroup);
            }
        }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType { None, Default, Critical }

    public abstract class ValidationRule
    {
        public ErrorType ErrorType { get; set; }
        public string ErrorText { get; set; }

        public abstract bool Validate(Control control, object value);
    }

    /// <summary>
    /// Runs each control's rule on the control's value and shows the error text beside it.
    /// </summary>
    public class DXValidationProvider : Component, ISupportInitialize
    {
        private readonly Dictionary<Control, ValidationRule> _rules = new Dictionary<Control, ValidationRule>();
        private readonly ErrorProvider _errors = new ErrorProvider();

        public DXValidationProvider(IContainer container)
        {
            container.Add(this);
        }

        public void SetValidationRule(Control control, ValidationRule rule)
        {
            _rules[control] = rule;
        }

        /// <summary>
        /// ErrorType is never read, so every failed rule shows the same ErrorProvider icon, unlike
        /// DXValidationProvider, which varies it by ErrorType.
        /// </summary>
        public bool Validate()
        {
            bool ok = true;
            foreach (KeyValuePair<Control, ValidationRule> pair in _rules)
            {
                ComboBoxEdit combo = pair.Key as ComboBoxEdit;
                bool valid = pair.Value.Validate(pair.Key, combo != null ? combo.EditValue : pair.Key.Text);
                _errors.SetError(pair.Key, valid ? "" : pair.Value.ErrorText);
                ok &= valid;
            }
            return ok;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
