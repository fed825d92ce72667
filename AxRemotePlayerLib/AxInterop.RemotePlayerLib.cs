/*
 * Hosts a COM control, named by its class id, inside a Windows Forms AxHost and forwards
 * GetPlayerObject to it. AxHost first calls AttachInterfaces, which casts the created control to
 * _DRemotePlayer. It then calls CreateSink, which wires an event multicaster to the control's
 * event interface. DetachSink disconnects that sink. Errors in these three steps only raise
 * Debug.Fail and are swallowed.
 */
namespace AxRemotePlayerLib
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Forms;

    [AxHost.Clsid("{03ba6640-5de6-4f53-b6b7-1539503d4444}")]
    [DesignTimeVisible(true)]
    public class AxRemotePlayer : AxHost
    {
        /// <summary>
        /// The base constructor receives the same class id as the Clsid attribute, and AxHost uses
        /// it to create the control.
        /// </summary>
        public AxRemotePlayer() : base("03ba6640-5de6-4f53-b6b7-1539503d4444")
        {
        }

        /// <summary>
        /// This method returns the built-in ocx obj
        /// </summary>
        public virtual object GetPlayerObject()
        {
            // ocx is null until AttachInterfaces has cast the control, or if that cast failed, so
            // calls made before then throw here.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetPlayerObject", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.GetPlayerObject();
        }

        #region Interop-Generate Methods
        private RemotePlayerLib._DRemotePlayer ocx;
        private AxRemotePlayerEventMulticaster eventMulticaster;
        private AxHost.ConnectionPointCookie cookie;

        protected override void CreateSink()
        {
            try
            {
                eventMulticaster = new AxRemotePlayerEventMulticaster(this);
                // Uses ocx, so it relies on AttachInterfaces having run first; the cookie is kept
                // so DetachSink can disconnect this same sink.
                cookie = new AxHost.ConnectionPointCookie(this.ocx, eventMulticaster, typeof(RemotePlayerLib._DRemotePlayerEvents));
            }
            catch (Exception ex)
            {
                Debug.Fail("Connecting event from: AxRemotePlayerEventMulticaster failed due to: " + ex.ToString());
            }
        }

        protected override void DetachSink()
        {
            try
            {
                cookie.Disconnect();
            }
            catch (Exception ex)
            {
                Debug.Fail("Disconnecting event from: AxRemotePlayerEventMulticaster failed due to: " + ex.ToString());
            }
        }

        protected override void AttachInterfaces()
        {
            try
            {
                // A failed cast leaves ocx null, which makes GetPlayerObject throw later.
                this.ocx = (RemotePlayerLib._DRemotePlayer)this.GetOcx();
            }
            catch (Exception ex)
            {
                Debug.Fail("Failed to Attach interfaces from: AxRemotePlayer due to: " + ex.ToString());
            }
        }
        #endregion
    }
    
    /// Event multicaster class for interop events generated from: RemotePlayerLib
    public class AxRemotePlayerEventMulticaster : RemotePlayerLib._DRemotePlayerEvents
    {
        private AxRemotePlayer parent;

        public AxRemotePlayerEventMulticaster(AxRemotePlayer parent)
        {
            this.parent = parent;
        }
    }
}
