/*
 * Declares COM interop types for a remote player component: the RemotePlayerClass coclass, a
 * dispatch interface with one method, an empty event source interface, and an event provider tied
 * to that interface. The provider keeps the connection point container it is given, and Init uses
 * it to look up the event connection point and create the sink list.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace RemotePlayerLib
{

	#region Event Sink Helper
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _DRemotePlayerEvents_SinkHelper : _DRemotePlayerEvents
	{
		/// <summary>
		/// Holds a connection cookie for this sink helper; the internal constructor starts it at
		/// zero.
		/// </summary>
		public int m_dwCookie;

		internal _DRemotePlayerEvents_SinkHelper()
		{
			m_dwCookie = 0;
		}
	}
	#endregion
	#region Event Interface
	internal sealed partial class _DRemotePlayerEvents_EventProvider : _DRemotePlayerEvents_Event, IDisposable
	{
		/// <summary>
		/// Set only by the constructor; Init queries it for the event connection point.
		/// </summary>
		private System.Runtime.InteropServices.UCOMIConnectionPointContainer m_ConnectionPointContainer;
		private ArrayList m_aEventSinkHelpers;
		private System.Runtime.InteropServices.UCOMIConnectionPoint m_ConnectionPoint;

		private void Init()
		{
			System.Runtime.InteropServices.UCOMIConnectionPoint tmp = null;
			Guid tmpGuid = new Guid(new byte[]{0xdd, 0xef, 0x15, 0xe1
											, 0x5e, 0x61, 0xe1, 0x41
											, 0xac, 0x29, 0x60, 0x2d
											, 0x24, 0xcf, 0x45, 0xd2});

			// Fetches the connection point for the event interface with this ID; m_ConnectionPoint
			// and the sink list stay null until Init runs.
			m_ConnectionPointContainer.FindConnectionPoint(ref tmpGuid, out tmp);
			this.m_ConnectionPoint = (System.Runtime.InteropServices.UCOMIConnectionPoint) tmp;

			m_aEventSinkHelpers = new System.Collections.ArrayList();
		}

		public _DRemotePlayerEvents_EventProvider(Object container)
		{
			// The cast fails with InvalidCastException if the object is not a connection point
			// container.
			this.m_ConnectionPointContainer = (System.Runtime.InteropServices.UCOMIConnectionPointContainer) container;
		}

		public void Dispose()
		{
			// Init never connected a sink, so there is nothing to clean up before the suppression.
			GC.SuppressFinalize(this);
		}

	}
	#endregion
	#region Remote Player
	/// <summary>
	/// The runtime creates instances through COM using this class GUID, and ComSourceInterfaces
	/// names the event interface in a double-null-terminated list.
	/// </summary>
	[ComImport]
	[TypeLibType((short)34)]
	[ClassInterface((short)0)]
	[ComSourceInterfaces("RemotePlayerLib._DRemotePlayerEvents\0\0")]
	[Guid("03BA6640-5DE6-4F53-B6B7-1539503D4444")]
	public class RemotePlayerClass : _DRemotePlayer, RemotePlayer, _DRemotePlayerEvents_Event
	{
		/// <summary>
		/// PreserveSig keeps the signature as written, so the IUnknown result comes back as a plain
		/// object.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		[DispId(1)]
		public virtual extern object GetPlayerObject();
	}
	#endregion
	#region Remote Player Interfaces
	[ComImport]
	[TypeLibType((short)0x1000)]
	[InterfaceType((short)2)]
	[Guid("60A31B30-D7C7-4773-87DD-2C9F878B6951")]
	public interface _DRemotePlayer
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		[DispId(1)]
		object GetPlayerObject();
	}

	[ComImport]
	[TypeLibType((short)0x1000)]
	[InterfaceType((short)2)]
	[Guid("E115EFDD-615E-41E1-AC29-602D24CF45D2")]
	public interface _DRemotePlayerEvents
	{
	}

	/// <summary>
	/// Pairs the empty event interface with the provider class above.
	/// </summary>
	[ComVisible(false)]
	[ComEventInterface(typeof(_DRemotePlayerEvents), typeof(_DRemotePlayerEvents_EventProvider))]
	[TypeLibType((short)16)]
	public interface _DRemotePlayerEvents_Event
	{
	}

	/// <summary>
	/// Shares the dispatch interface GUID, and CoClass lets new RemotePlayer() create a
	/// RemotePlayerClass.
	/// </summary>
	[ComImport]
	[CoClass(typeof(RemotePlayerClass))]
	[Guid("60A31B30-D7C7-4773-87DD-2C9F878B6951")]
	public interface RemotePlayer : _DRemotePlayer, _DRemotePlayerEvents_Event
	{
	}
	#endregion
}
