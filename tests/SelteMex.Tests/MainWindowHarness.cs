using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WelriRia;

namespace SelteMex.Tests
{
	/// <summary>
	/// The main window as Main makes it (without the single-instance check), for use inside
	/// ServerFixture.Run. The settings file lives in the user's LocalApplicationData and is shared,
	/// so each test writes the settings it needs first (Settings, then the constructor saves them),
	/// and tests using this belong to [Collection("players")].
	/// </summary>
	public class MainWindowHarness : IDisposable
	{
		public readonly SelteMexMain Form;
		private static readonly System.Collections.ArrayList timers = new System.Collections.ArrayList();
		private readonly System.Windows.Forms.Timer watchdog = new System.Windows.Forms.Timer { Interval = 30000 };
		private System.Collections.ArrayList modal = new System.Collections.ArrayList();

		/// <summary>
		/// Fresh settings (the old file deleted) with the players as the registry has them, so only
		/// an empty user or password brings up the first-run preferences.
		/// </summary>
		public static SelteMexSettings Settings(string user, string password, PlayerType player)
		{
			// Mono's System.Web (the client's HttpUtility) swaps in a config system that, in a domain
			// without an entry assembly, no longer reads this domain's config file: put one back that does.
			System.Web.HttpUtility.UrlEncode(" ", System.Text.Encoding.UTF8);
			Type manager = typeof(System.Configuration.ConfigurationManager);
			object domainConfig = Activator.CreateInstance(manager.Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true);
			manager.GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { domainConfig });
			File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\SelteMex\\SelteMex.config");
			SelteMexSettings settings = new SelteMexSettings();
			PlayerInteropFactory.NeedToShowPlayerPrefs(settings);
			settings.UserName = user;
			settings.Password = password;
			settings.PreferredPlayer = player;
			settings.Visible = true;
			return settings;
		}

		/// <summary>
		/// Saves the settings, constructs the main window (any first-run dialog is answered through
		/// OnDialog set up beforehand) and shows it as Application.Run would. A modal window that
		/// nothing answers is cancelled after 30 to 60 seconds, so that a failing test ends.
		/// </summary>
		public MainWindowHarness(SelteMexSettings settings)
		{
			watchdog.Tick += delegate
			{
				System.Collections.ArrayList open = new System.Collections.ArrayList();
				foreach (Form f in Application.OpenForms)
					if (f.Modal && f.Visible)
						open.Add(f);
				foreach (Form f in open)
					if (modal.Contains(f))
						f.DialogResult = DialogResult.Cancel;
				modal = open;
			};
			watchdog.Start();
			settings.Save();
			Form = new SelteMexMain();
			if (!Get<bool>(Form, "closeFlag"))
				Form.Show();
		}

		public DataManager Data { get { return Get<DataManager>(Form, "myDataMan"); } }
		public SelteMexController Controller { get { return Get<SelteMexController>(Form, "myController"); } }

		/// <summary>A private field of the main window (a control, a menu item, ...).</summary>
		public T Get<T>(string field)
		{
			return Get<T>(Form, field);
		}

		public static T Get<T>(object owner, string field)
		{
			for (Type t = owner.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
				if (f != null)
					return (T) f.GetValue(owner);
			}
			throw new MissingFieldException(owner.GetType().Name, field);
		}

		/// <summary>Clicks a menu item of the main window's (tray) menu by its field name.</summary>
		public void Click(string menuItem)
		{
			Get<MenuItem>(menuItem).PerformClick();
		}

		/// <summary>Runs the message loop until the condition holds, for at most the given seconds.</summary>
		public static bool Pump(Func<bool> until, int seconds = 30)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!until() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return until();
		}

		/// <summary>
		/// Once a visible form of type T (one that which accepts, if given) opens (also a modal one,
		/// whose own loop runs the timer), the action gets it, once; of several, the newest.
		/// </summary>
		public static void OnDialog<T>(Action<T> action, Func<T, bool> which = null) where T : Form
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += delegate
			{
				T found = null;
				foreach (Form f in Application.OpenForms)
					if (f is T && f.Visible && (which == null || which((T) f)))
						found = (T) f;
				if (found != null)
				{
					timer.Stop();
					action(found);
				}
			};
			timers.Add(timer);
			timer.Start();
		}

		/// <summary>
		/// Exits through the tray menu, as the user does, unless the window has closed already, and
		/// then disposes the windows left open, which the end of the program would take away (with
		/// their timers, such as a rule's suggestion list's).
		/// </summary>
		public void Dispose()
		{
			foreach (System.Windows.Forms.Timer timer in timers)
				timer.Dispose();
			timers.Clear();
			if (!Form.IsHandleCreated)
				Form.Dispose();
			if (!Form.IsDisposed)
				Click("exitMenuItem");
			Pump(() => Form.IsDisposed, 10);
			foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
				f.Dispose();
			watchdog.Dispose();
		}
	}
}
