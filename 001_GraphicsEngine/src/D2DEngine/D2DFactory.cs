namespace D2DEngine
{
	/// <summary>
	/// The Direct2D factory the renderer keeps in a GCHandle slot; the module reads no member of it.
	/// </summary>
	class D2DFactory
	{
	}
}
