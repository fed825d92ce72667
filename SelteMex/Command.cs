using System;
using System.Threading;

using WelriRia;
using BelleTra;

namespace SelteMex
{
	/// <summary>
	/// One request run on its own thread. Start returns at once; when Execute ends, normally or by
	/// an exception, the status (and in the typed subclasses the result) goes to the client, which
	/// may be null. An aborted command tells its client nothing.
	/// </summary>
	public abstract class Command : Abortable
	{
		// Not SUCCESS until Execute says so.
		protected CommandStatus commandStatus = CommandStatus.FAILURE;

		private CommandClient client = null;
		private Thread thread = null;
		private volatile bool done = false;
		private volatile bool aborted = false;

		public Command(CommandClient client)
		{
			this.client = client;
		}

		protected abstract void Execute();

		public void Start()
		{
			thread = new Thread(new ThreadStart(Run));
			thread.IsBackground = true;
			thread.Start();
		}

		private void Run()
		{
			try
			{
				Execute();
			}
			catch (ThreadAbortException)
			{
				Thread.ResetAbort();
			}
			catch (Exception e)
			{
				MSLogger.error(GetType().Name + " failed", e);
			}
			done = true;
			if (!aborted)
			{
				NotifyClient();
			}
		}

		/// <summary>
		/// Hands the outcome to the client; the typed commands pass their result as well.
		/// </summary>
		protected virtual void NotifyClient()
		{
			if (client != null)
			{
				client(commandStatus);
			}
		}

		/// <summary>
		/// The client connection gives ERROR for a server it cannot reach (refused, no route, no
		/// name) and TIMEOUT when it waits too long, so those count as network errors.
		/// </summary>
		protected void SetStatus(ResponseStatus status)
		{
			switch (status)
			{
				case ResponseStatus.SUCCESS:
					commandStatus = CommandStatus.SUCCESS;
					break;
				case ResponseStatus.OFFLINE:
				case ResponseStatus.TIMEOUT:
				case ResponseStatus.ERROR:
					commandStatus = CommandStatus.NETWORK_ERROR;
					break;
				case ResponseStatus.BADREQUEST:
				case ResponseStatus.BADRESPONSE:
					commandStatus = CommandStatus.ERROR;
					break;
				default:
					commandStatus = CommandStatus.FAILURE;
					break;
			}
		}

		public void Abort()
		{
			aborted = true;
			if (thread != null && thread.IsAlive)
			{
				thread.Abort();
			}
		}

		public bool IsDone()
		{
			return done;
		}
	}
}
