using System;
using System.Collections.Generic;

/// <summary>
/// Message hub: handlers subscribe to a message id and receive the broadcast's argument; a
/// broadcast with two arguments hands them on as an object[].
/// </summary>
public class MsgCenterT<T> : SingletonBehaviour<MsgCenterT<T>>
{
	public enum MessageID
	{
		OTHER_LOGIN = 5,
	}

	private Dictionary<T, Action<object>> handlers = new Dictionary<T, Action<object>>();

	public void Subscribe(T cmd, Action<object> action)
	{
		Action<object> current;
		this.handlers.TryGetValue(cmd, out current);
		this.handlers[cmd] = current + action;
	}

	public void Unsubscribe(T cmd, Action<object> action)
	{
		Action<object> current;
		if (this.handlers.TryGetValue(cmd, out current))
		{
			this.handlers[cmd] = current - action;
		}
	}

	public void Broadcast(T cmd, object arg = null)
	{
		Action<object> current;
		if (this.handlers.TryGetValue(cmd, out current) && current != null)
		{
			current(arg);
		}
	}

	public void Broadcast(T cmd, object arg1, object arg2)
	{
		Broadcast(cmd, new object[] { arg1, arg2 });
	}
}
