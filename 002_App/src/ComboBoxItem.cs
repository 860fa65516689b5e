/// <summary>
/// Pairs a display text with an integer value, and ToString returns only the text, so a Windows
/// Forms list showing the item displays Text.
/// </summary>
internal class ComboBoxItem
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ComboBoxItem(string text, int value)
    {
        this.Text = text;
        this.Value = value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return this.Text.ToString();
    }


    public int Value;
    public string Text;
}
