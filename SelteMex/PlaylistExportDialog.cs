using System;
using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Wait dialog shown while the playing playlist is fetched for export. Its title and message
	/// come from the resources, so they are set in InitControl.
	/// </summary>
	public class PlaylistExportDialog : WaitDialog
	{
		public PlaylistExportDialog()
			: base(String.Empty, String.Empty)
		{
		}

		public override void InitControl(DataManager data, SelteMexController controller)
		{
			SetText(data.ResManager.GetString("PlayListBuilderWaitDialog_Message_Text", data.CurrentCulture),
				data.ResManager.GetString("Playlist_Export_Title", data.CurrentCulture));

			base.InitControl(data, controller);
		}
	}
}
