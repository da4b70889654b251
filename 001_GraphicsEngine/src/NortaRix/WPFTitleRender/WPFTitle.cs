namespace NortaRix.WPFTitleRender
{
	/// <summary>
	/// A WPF title the WPF renderer keeps in a GCHandle slot; the module reads no member of it.
	/// </summary>
	class WPFTitle
	{
	}
}
