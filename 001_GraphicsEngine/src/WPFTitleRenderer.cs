/// <summary>
/// The renderer of WPF titles, kept in a GCHandle slot; the module reads no member of it.
/// </summary>
internal class WPFTitleRenderer
{
}
