using GraphicsEngine.Messaging;

namespace GraphicsEngine
{
	/// <summary>
	/// The engine's timeline: each change of its state or position is sent through
	/// Messenger.Default under its GraphicsMessagerTokens token, with the timeline as the message.
	/// </summary>
	public class GraphicsTimeline
	{
		/// <summary>
		/// In seconds.
		/// </summary>
		public double Position
		{
			get => m_Position;
			set
			{
				if (m_Position == value)
				{
					return;
				}
				m_Position = value;
				Messenger.Default.Send(this, GraphicsMessagerTokens.GraphicsTimelinePositionChanged);
			}
		}

		public GraphicsTimelineState State
		{
			get => m_State;
			set
			{
				if (m_State == value)
				{
					return;
				}
				m_State = value;
				Messenger.Default.Send(this, GraphicsMessagerTokens.GraphicsTimelineStateChanged);
			}
		}

		private double m_Position;
		private GraphicsTimelineState m_State;
	}

	public enum GraphicsTimelineState
	{
		Stopped,
		Playing,
		Paused
	}

	/// <summary>
	/// The tokens the engine's messages are sent under.
	/// </summary>
	public static class GraphicsMessagerTokens
	{
		public const string GraphicsTimelineStateChanged = nameof(GraphicsTimelineStateChanged);

		public const string GraphicsTimelinePositionChanged = nameof(GraphicsTimelinePositionChanged);

		/// <summary>
		/// An animation was paused; the message is a text.
		/// </summary>
		public const string PauseAnimationToken = nameof(PauseAnimationToken);
	}
}
