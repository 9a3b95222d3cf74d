/*
 * Request states, a change-notification delegate, and a settable factory slot that creates
 * TCPAdapter instances.
 */
using System;

namespace HTTP
{
	public delegate void ContentsChangedDelegate();

	public enum RequestState
	{
		Waiting = 0,
		Reading = 1,
		Done = 2,
	}

	public static class TCPFactory
	{
		public static Func<TCPAdapter> create;
	}
}
