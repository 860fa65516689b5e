/*
 * Stand-in for the CCWin skin-control library, which no package registry serves. Each skin type
 * derives from the matching Windows Forms control and behaves as that control does; the skin
 * properties (backgrounds, border colours, mouse states) are kept but draw nothing of their own.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CCWin
{
    public class CCSkinMain : Form
    {
    }
}

namespace CCWin.SkinClass
{
    public enum ControlState
    {
        Normal,
        Hover,
        Pressed,
        Focused
    }
}

namespace CCWin.SkinControl
{
    using CCWin.SkinClass;

    public class SkinLabel : Label
    {
        public Color BorderColor { get; set; }
    }

    public class SkinButton : Button
    {
        public ControlState ControlState { get; set; }
        public Image DownBack { get; set; }
        public Image MouseBack { get; set; }
        public Image NormlBack { get; set; }
    }

    public class SkinPictureBox : PictureBox
    {
    }

    public class SkinCheckBox : CheckBox
    {
    }

    public class SkinComboBox : ComboBox
    {
    }

    public class SkinDataGridView : DataGridView
    {
    }

    public class SkinTabControl : TabControl
    {
    }

    public class SkinTabPage : TabPage
    {
    }

    /// <summary>A TextBox with a watermark text shown while it is empty.</summary>
    public class WaterTextBox : TextBox
    {
        public string WaterText { get; set; }
        public Color WaterColor { get; set; }
    }

    /// <summary>A panel around one WaterTextBox (SkinTxt); the text properties pass through to it.</summary>
    public class SkinTextBox : Panel
    {
        public SkinTextBox()
        {
            SkinTxt = new WaterTextBox();
            Controls.Add(SkinTxt);
        }

        public WaterTextBox SkinTxt { get; }
        public Image DownBack { get; set; }
        public Image MouseBack { get; set; }
        public Image NormlBack { get; set; }
        public Image Icon { get; set; }
        public bool IconIsButton { get; set; }
        public ControlState IconMouseState { get; set; }
        public ControlState MouseState { get; set; }
        public override string Text { get => SkinTxt.Text; set => SkinTxt.Text = value; }
        public char IsPasswordChat { get => SkinTxt.PasswordChar; set => SkinTxt.PasswordChar = value; }
        public bool IsSystemPasswordChar { get => SkinTxt.UseSystemPasswordChar; set => SkinTxt.UseSystemPasswordChar = value; }
        public string[] Lines { get => SkinTxt.Lines; set => SkinTxt.Lines = value; }
        public int MaxLength { get => SkinTxt.MaxLength; set => SkinTxt.MaxLength = value; }
        public bool Multiline { get => SkinTxt.Multiline; set => SkinTxt.Multiline = value; }
        public bool ReadOnly { get => SkinTxt.ReadOnly; set => SkinTxt.ReadOnly = value; }
        public ScrollBars ScrollBars { get => SkinTxt.ScrollBars; set => SkinTxt.ScrollBars = value; }
        public HorizontalAlignment TextAlign { get => SkinTxt.TextAlign; set => SkinTxt.TextAlign = value; }
        public string WaterText { get => SkinTxt.WaterText; set => SkinTxt.WaterText = value; }
        public Color WaterColor { get => SkinTxt.WaterColor; set => SkinTxt.WaterColor = value; }
        public bool WordWrap { get => SkinTxt.WordWrap; set => SkinTxt.WordWrap = value; }
    }
}
