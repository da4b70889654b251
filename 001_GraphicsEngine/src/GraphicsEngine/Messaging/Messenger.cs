using System;
using System.Collections.Generic;
using System.Linq;

namespace GraphicsEngine.Messaging
{
	/// <summary>
	/// Delivers a message to every action registered for the message's type and the token it is
	/// sent under, in the order they were registered.
	/// </summary>
	public class Messenger
	{
		public static Messenger Default { get; } = new Messenger();

		/// <summary>
		/// The recipient is the object the action belongs to; the action keeps it alive.
		/// </summary>
		public void Register<T>(object recipient, object token, Action<T> action)
		{
			lock (m_Registrations)
			{
				m_Registrations.Add(new Registration(typeof(T), token, action));
			}
		}

		public void Send<T>(T message, object token)
		{
			Registration[] registrations;
			lock (m_Registrations)
			{
				registrations = m_Registrations.Where(r => r.MessageType == typeof(T) && Equals(r.Token, token)).ToArray();
			}
			foreach (Registration registration in registrations)
			{
				((Action<T>)registration.Action)(message);
			}
		}

		private class Registration
		{
			public Registration(Type messageType, object token, Delegate action)
			{
				MessageType = messageType;
				Token = token;
				Action = action;
			}

			public Type MessageType { get; }

			public object Token { get; }

			public Delegate Action { get; }
		}

		private readonly List<Registration> m_Registrations = new List<Registration>();
	}
}
