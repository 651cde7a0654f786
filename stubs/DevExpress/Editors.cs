// STAND-IN: the DevExpress WinForms controls that the BioCheck forms use, which no registry serves
// here. Thin WinForms controls underneath: the appearance settings the forms make (back and fore
// colours, fonts, alignment) show, and options that change nothing visible are plain properties.
// The project's icons are absent, so an SvgImage is never set and never drawn.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }
    public enum HorzAlignment { Default, Near, Center }
    public enum VertAlignment { Default, Top, Center }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum Trimming { Default, EllipsisCharacter }
    public enum SvgImageColorizationMode { Full }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseBorderColor { get; set; }
    }

    public class TextOptions
    {
        private readonly Action changed;
        private HorzAlignment hAlignment;
        private VertAlignment vAlignment;
        private WordWrap wordWrap;

        public TextOptions(Action changed) { this.changed = changed; }

        public HorzAlignment HAlignment { get => hAlignment; set { hAlignment = value; changed(); } }
        public VertAlignment VAlignment { get => vAlignment; set { vAlignment = value; changed(); } }
        public WordWrap WordWrap { get => wordWrap; set { wordWrap = value; changed(); } }
        public Trimming Trimming { get; set; }

        /// <summary>
        /// The WinForms alignment of these options.
        /// </summary>
        public ContentAlignment Alignment(ContentAlignment fallback)
        {
            int column = hAlignment == HorzAlignment.Center ? 1 : hAlignment == HorzAlignment.Near ? 0 : -1;
            int row = vAlignment == VertAlignment.Center ? 1 : vAlignment == VertAlignment.Top ? 0 : -1;
            // ContentAlignment is one bit of row * 4 + column.
            int bit = 0;
            while (1 << bit != (int)fallback) bit++;
            if (column < 0) column = bit % 4;
            if (row < 0) row = bit / 4;
            return (ContentAlignment)(1 << (row * 4 + column));
        }

        public StringFormat Format()
        {
            var format = new StringFormat
            {
                Alignment = hAlignment == HorzAlignment.Center ? StringAlignment.Center : StringAlignment.Near,
                LineAlignment = vAlignment == VertAlignment.Top ? StringAlignment.Near : StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter
            };
            if (wordWrap != WordWrap.Wrap)
                format.FormatFlags |= StringFormatFlags.NoWrap;
            return format;
        }
    }

    /// <summary>
    /// Colours, font and text options; each change is handed to the owning control at once.
    /// </summary>
    public class AppearanceObject
    {
        private readonly Action<AppearanceObject> changed;
        private Color backColor, foreColor, borderColor;
        private Font font;

        public AppearanceObject() : this(null) { }

        public AppearanceObject(Action<AppearanceObject> changed)
        {
            this.changed = changed;
            TextOptions = new TextOptions(Changed);
        }

        private void Changed() => changed?.Invoke(this);

        public Color BackColor { get => backColor; set { backColor = value; Changed(); } }
        public Color ForeColor { get => foreColor; set { foreColor = value; Changed(); } }
        public Color BorderColor { get => borderColor; set { borderColor = value; Changed(); } }
        public Font Font { get => font; set { font = value; Changed(); } }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; }

        /// <summary>
        /// Sets the colours and font that were given on a WinForms control.
        /// </summary>
        public void ApplyTo(Control control)
        {
            if (!backColor.IsEmpty) control.BackColor = backColor;
            if (!foreColor.IsEmpty) control.ForeColor = foreColor;
            if (font != null) control.Font = font;
        }
    }
}

namespace DevExpress.Utils.Svg
{
    /// <summary>
    /// An SVG picture, as the resources name it.
    /// </summary>
    public class SvgImage
    {
    }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat }

    public class UserLookAndFeel
    {
        public LookAndFeelStyle Style { get; set; }
        public bool UseDefaultLookAndFeel { get; set; } = true;
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder }
    public enum PaintStyles { Default, Light }
    public enum PictureSizeMode { Clip, Zoom }
}

namespace DevExpress.XtraEditors
{
    using DevExpress.LookAndFeel;
    using DevExpress.Utils;
    using DevExpress.Utils.Svg;
    using DevExpress.XtraEditors.Controls;

    public enum FormBorderEffect { Default }
    public enum ImageLocation { MiddleCenter }
    public enum SvgImageSizeMode { Squeeze }
    public enum LabelAutoSizeMode { Default, None }

    public static class WindowsFormsSettings
    {
        /// <summary>
        /// Changes nothing in this stub; in DevExpress it decides whether forms get rounded window
        /// corners.
        /// </summary>
        public static DefaultBoolean AllowRoundedWindowCorners { get; set; }
    }

    public class FormIconOptions
    {
        private readonly Form form;
        public FormIconOptions(Form form) { this.form = form; }
        public bool ShowIcon { get => form.ShowIcon; set => form.ShowIcon = value; }
    }

    public class XtraForm : Form
    {
        public XtraForm()
        {
            Appearance = new AppearanceObject(a => a.ApplyTo(this));
            IconOptions = new FormIconOptions(this);
        }

        public AppearanceObject Appearance { get; }
        /// <summary>
        /// Only stored here; DevExpress's XtraForm draws a shadow or glow around the form according
        /// to this value.
        /// </summary>
        public FormBorderEffect FormBorderEffect { get; set; }
        public FormIconOptions IconOptions { get; }
        /// <summary>
        /// Ignored in this stub; in DevExpress, Style and UseDefaultLookAndFeel decide how the
        /// control is painted.
        /// </summary>
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public PanelControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Appearance = new AppearanceObject(a => a.ApplyTo(this));
        }

        public AppearanceObject Appearance { get; }

        public new BorderStyles BorderStyle
        {
            get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Default;
            set => base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class LabelControl : Label
    {
        public LabelControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Appearance = new AppearanceObject(a =>
            {
                a.ApplyTo(this);
                TextAlign = a.TextOptions.Alignment(TextAlign);
                AutoEllipsis = a.TextOptions.Trimming == Trimming.EllipsisCharacter;
            });
        }

        public AppearanceObject Appearance { get; }

        public LabelAutoSizeMode AutoSizeMode
        {
            get => AutoSize ? LabelAutoSizeMode.Default : LabelAutoSizeMode.None;
            set => AutoSize = value != LabelAutoSizeMode.None;
        }
    }

    public class SimpleButtonImageOptions
    {
        public ImageLocation Location { get; set; }
        public SvgImage SvgImage { get; set; }
        public SvgImageColorizationMode SvgImageColorizationMode { get; set; }
        public Size SvgImageSize { get; set; }
    }

    /// <summary>
    /// A flat button: its appearances give the normal, hovered and pressed colours.
    /// </summary>
    public class SimpleButton : Button
    {
        private readonly ToolTip toolTip = new ToolTip();
        private string toolTipText;

        public SimpleButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            Appearance = new AppearanceObject(a =>
            {
                a.ApplyTo(this);
                // WinForms draws no border in a colour that is not opaque.
                if (!a.BorderColor.IsEmpty && a.BorderColor.A == 255) FlatAppearance.BorderColor = a.BorderColor;
            });
            AppearanceHovered = new AppearanceObject(a => { if (!a.BackColor.IsEmpty) FlatAppearance.MouseOverBackColor = a.BackColor; });
            AppearancePressed = new AppearanceObject(a => { if (!a.BackColor.IsEmpty) FlatAppearance.MouseDownBackColor = a.BackColor; });
            AppearanceDisabled = new AppearanceObject();
            ImageOptions = new SimpleButtonImageOptions();
        }

        public AppearanceObject Appearance { get; }
        public AppearanceObject AppearanceHovered { get; }
        public AppearanceObject AppearancePressed { get; }
        public AppearanceObject AppearanceDisabled { get; }
        public SimpleButtonImageOptions ImageOptions { get; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public BorderStyles ButtonStyle { get; set; }
        public PaintStyles PaintStyle { get; set; }

        public bool AllowFocus
        {
            get => GetStyle(ControlStyles.Selectable);
            set => SetStyle(ControlStyles.Selectable, value);
        }

        public string ToolTip
        {
            get => toolTipText;
            set { toolTipText = value; toolTip.SetToolTip(this, value); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!Enabled && !AppearanceDisabled.BackColor.IsEmpty)
                BackColor = AppearanceDisabled.BackColor;
            base.OnPaint(e);
        }
    }

    public class RepositoryItemTextEdit : ISupportInitialize
    {
        private readonly TextBox owner;
        private DevExpress.XtraEditors.Controls.BorderStyles borderStyle;

        public RepositoryItemTextEdit(TextBox owner)
        {
            this.owner = owner;
            Appearance = new AppearanceObject(a =>
            {
                a.ApplyTo(owner);
                owner.TextAlign = a.TextOptions.HAlignment == HorzAlignment.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left;
            });
        }

        public AppearanceObject Appearance { get; }
        public bool ReadOnly { get => owner.ReadOnly; set => owner.ReadOnly = value; }
        /// <summary>
        /// Only stored here; a DevExpress TextEdit shows this prompt as grey hint text while the
        /// editor is empty.
        /// </summary>
        public string NullValuePrompt { get; set; }

        public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle
        {
            get => borderStyle;
            set { borderStyle = value; owner.BorderStyle = value == DevExpress.XtraEditors.Controls.BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class TextEdit : TextBox
    {
        public TextEdit()
        {
            Properties = CreateProperties();
        }

        protected virtual RepositoryItemTextEdit CreateProperties() => new RepositoryItemTextEdit(this);

        public RepositoryItemTextEdit Properties { get; }

        public object EditValue
        {
            get => Text;
            set => Text = value?.ToString() ?? "";
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        private readonly TextBox owner;
        public RepositoryItemMemoEdit(TextBox owner) : base(owner) { this.owner = owner; }
        public ScrollBars ScrollBars { get => owner.ScrollBars; set => owner.ScrollBars = value; }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            Multiline = true;
            WordWrap = true;
        }

        protected override RepositoryItemTextEdit CreateProperties() => new RepositoryItemMemoEdit(this);

        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;
    }

    public class RepositoryItemPictureEdit : ISupportInitialize
    {
        private readonly PictureBox owner;
        private PictureSizeMode sizeMode;

        public RepositoryItemPictureEdit(PictureBox owner)
        {
            this.owner = owner;
            Appearance = new AppearanceObject(a => a.ApplyTo(owner));
        }

        public AppearanceObject Appearance { get; }
        public bool AllowFocused { get; set; }
        public DefaultBoolean AllowScrollOnMouseWheel { get; set; }
        public DefaultBoolean AllowZoom { get; set; }
        public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
        /// <summary>
        /// Only stored here; a DevExpress PictureEdit shows this text when it has no image.
        /// </summary>
        public string NullText { get; set; }
        public bool ReadOnly { get; set; }
        /// <summary>
        /// Only stored here; a DevExpress PictureEdit with ShowMenu set opens a context menu for
        /// the image on right-click.
        /// </summary>
        public bool ShowMenu { get; set; }

        public PictureSizeMode SizeMode
        {
            get => sizeMode;
            set
            {
                sizeMode = value;
                owner.SizeMode = value == PictureSizeMode.Zoom ? PictureBoxSizeMode.Zoom : PictureBoxSizeMode.Normal;
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class PictureEdit : PictureBox
    {
        public PictureEdit()
        {
            Properties = new RepositoryItemPictureEdit(this);
        }

        public RepositoryItemPictureEdit Properties { get; }
    }

    /// <summary>
    /// This stub never paints, so its SvgImage is never drawn, whereas DevExpress's SvgImageBox
    /// renders the image.
    /// </summary>
    public class SvgImageBox : Control, ISupportInitialize
    {
        public SvgImageBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public SvgImage SvgImage { get; set; }
        public SvgImageSizeMode SizeMode { get; set; }
        public SvgImageColorizationMode SvgImageColorizationMode { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public static class XtraMessageBox
    {
        /// <summary>
        /// Shows the standard WinForms MessageBox in this stub, unlike DevExpress, which shows its
        /// own skinned message dialog.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            => MessageBox.Show(owner, text, caption, buttons, icon);
    }
}
