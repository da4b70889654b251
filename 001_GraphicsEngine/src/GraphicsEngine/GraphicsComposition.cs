namespace GraphicsEngine
{
	// The engine objects the renderer keeps in GCHandle slots; the module reads no member of them.

	public class GraphicsComposition
	{
	}

	public class GraphicsInstance
	{
	}

	public class GraphicsEventItem
	{
	}

	public class SignalGTTitleServer
	{
	}
}
