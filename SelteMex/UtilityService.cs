using System;
using System.Windows.Forms;
using WelriRia;
using BelleTra;

namespace SelteMex
{
	/* This class works exactly like the SearchService class except
	 * for the fact that it has functions that return Commands
	 * tailored to Utility operations.
	 */
	public class UtilityService
	{
		private DataManager myDataMan = null;

		public UtilityService(DataManager data)
		{
			this.myDataMan = data;
		}

		/* Clients call these functions to start the requested Command.
		 */
		public Abortable PingServer(CommandClient client)
		{
			Command newCommand = new UtilityPingRequest(client, myDataMan.ProductString);

			newCommand.Start();

			return newCommand;
		}

		/// <summary>
		/// Returns at once; the newest version string arrives through the client when the command
		/// finishes.
		/// </summary>
		public Abortable CheckForNewerVersion(CommandClientString client)
		{
			Command newCommand = new UtilityVersionRequest(client, myDataMan.ProductString);

			newCommand.Start();

			return newCommand;
		}

		public Abortable ValidateUser(CommandClientMSUser client, string userName, string password)
		{
			Command newCommand = new UtilityValidateUserRequest(client, userName, password, myDataMan.ProductString);

			newCommand.Start();

			return newCommand;
		}

		/// <summary>
		/// Runs synchronously on the calling thread rather than as a Command.
		/// </summary>
		public void FetchBaseUrls()
		{
			MSURLs mu;

			ResponseStatus rs = BelleTramunication.GetBaseUrls(myDataMan.ProductString, out mu);

			// On any status other than RS_OK the previous URLs stay in place and the failure is
			// not reported.
			if (rs == BelleTra.ResponseStatus.SUCCESS)
			{
				myDataMan.URLs = mu;
			}
		}
	}

	/* This class now works with the OpenStrands Code to make
	 * its Ping and Version Requests.
	 * 
	 * This class represents one command to be sent to the server for
	 * pinging the server.
	 */
	public class UtilityPingRequest : Command
	{
		protected string productString = string.Empty;

		public UtilityPingRequest(CommandClient client, string productString)
			: base(client)
		{
			this.productString = productString;
		}

		protected override void Execute()
		{
			ResponseStatus status = BelleTramunication.PingServer(this.productString);

			SetStatus(status);
		}
	}

	public class UtilityVersionRequest : CommandString
	{
		protected string productString = string.Empty;

		public UtilityVersionRequest(CommandClientString client, string productString)
			: base(client)
		{
			this.productString = productString;
		}

		protected override void Execute()
		{
			string newVersion;

			ResponseStatus status = BelleTramunication.NewestClientVersion(this.productString, out newVersion);
			
		    // resultString is only set on RS_OK; on failure it keeps whatever value the base class
		    // gave it.
		    if (status == ResponseStatus.SUCCESS)
		    {
		        resultString = newVersion;
		    }
		    SetStatus(status);
		}
	}

	public class UtilityValidateUserRequest : CommandMSUser
	{
		private string userName = string.Empty;
		private string password = string.Empty;
		protected string productString = string.Empty;

		public UtilityValidateUserRequest(CommandClientMSUser client, string user, string pass, string productString)
			: base(client)
		{
			this.userName = user;
			this.password = pass;
			this.productString = productString;
		}

		protected override void Execute()
		{
			MSUser mu;

			ResponseStatus rs = BelleTramunication.ValidateUser(this.productString, userName, password, out mu);

			// A user record with MsId -1 is not stored as a result even when the status is RS_OK,
			// but the status is still passed on unchanged.
			if (rs == ResponseStatus.SUCCESS && mu != null && mu.MsId != -1)
			{
				resultUser = mu;
			}

			SetStatus(rs);
		}
	}




}
