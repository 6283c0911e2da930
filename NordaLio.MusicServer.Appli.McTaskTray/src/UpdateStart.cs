/*
 * Publishes a local .NET Remoting object through which another process can ask the music library
 * to rescan supervised folders. The constructor has WriteRegisterPort pick a free port and record
 * it in the registry, then registers a loopback-only TCP channel and publishes a RemoteEvent under
 * allupdate. Raising UpdateEvent runs RmtEvent_UpdateEvent, which checks a global named mutex and
 * the UpdateF flag before calling VirtualMusicLibrary. MLibV_SuperviseFolderEvent keeps UpdateF
 * true while a supervise run is in progress.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using Microsoft.Win32;
using System.Net;
using System.Net.Sockets;

using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.McTaskTray
{
    public class UpdateStart
    {
        #region 定数

        protected static readonly string ErrorCannotUpdate;
        protected static readonly string TrayIconName;

        #endregion

        #region メンバー変数

        private TcpChannel Channel;
        private RemoteEvent RmtEvent;
        private System.Runtime.Remoting.ObjRef Objref;

        private VirtualMusicLibrary MLibV;
        /// <summary>
        /// While true, incoming update requests are dropped.
        /// </summary>
        private bool UpdateF;
        private SuperviseFolderInfo[] RecommendList;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// クラスの初期化.
        /// </summary>
        static UpdateStart()
        {
            // Loads the same resource base name as the Resource class. On failure the exception is
            // only traced and both strings stay null.
            try
            {
                Assembly Asm = typeof(UpdateStart).Assembly;

                System.Resources.ResourceManager ResMan = new System.Resources.ResourceManager("NordaLio.MusicServer.Appli.McTaskTray.Resource", Asm);

                ErrorCannotUpdate = ResMan.GetString("Error_CannotUpdate_String");
                TrayIconName = ResMan.GetString("TrayIconName_String");
            }
            catch (Exception Ex)
            {
                Trace.WriteLine(Ex.ToString());
            }
        }

        public UpdateStart(VirtualMusicLibrary mlibv)
        {
            MLibV = mlibv;

            // A result of -1 skips the remoting setup, but the supervise event below is still
            // hooked.
            int iPort = WriteRegisterPort();
            if (iPort != -1)
            {
                string sChannel = null;
                string sUri;

                IChannel[] ch = ChannelServices.RegisteredChannels;
                sChannel = "tcp://localhost:" + iPort.ToString();
                for (int i = 0; i < ch.Length; i++)
                {
                    try
                    {
                        if ((sUri = ch[i].Parse(sChannel + "/allupdate", out sUri)) != null)
                        {
                            if (sUri.Equals(sChannel))
                            {
                                ChannelServices.UnregisterChannel(ch[i]);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                IDictionary ChannelProps = new Hashtable();
                ChannelProps["port"] = iPort;
                // Only connections from the local machine are accepted.
                ChannelProps["rejectRemoteRequests"] = true;

                BinaryServerFormatterSinkProvider ServerProvider = new BinaryServerFormatterSinkProvider();
                ServerProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;

                Channel = new TcpChannel(ChannelProps, null, ServerProvider);
                ChannelServices.RegisterChannel(Channel, false);

                RmtEvent = new RemoteEvent();

                Objref = RemotingServices.Marshal(RmtEvent, "allupdate");

                RmtEvent.UpdateEvent += new UpdateEventHandler(RmtEvent_UpdateEvent);
            }

            MLibV.SuperviseFolderEvent +=
                new SuperviseProcEventHandler(MLibV_SuperviseFolderEvent);
        }

        #endregion

        #region リモートコール
        void RmtEvent_UpdateEvent(object sender, UpdateEventArgs args)
        {
            bool bMutex;
            // Only the out flag matters, because the handle is closed at once and the mutex is
            // never held. When bMutex is false, the warning is shown and no update starts.
            System.Threading.Mutex Mutex =
                Win32Mutex.CreateMutexForEveryone(false, @"Global\McrewServer", out bMutex);

            Mutex.Close();
            if (!bMutex)
            {
                MessageBox.Show(ErrorCannotUpdate,
                    TrayIconName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            if (UpdateF == true)
            {
                return;
            }

            RecommendList = null;
            // AllModified rescans every supervised folder by its Path, and RecommendModified
            // passes the event's folder information through. Any other type does nothing.
            if (args.Type == UpdateType.AllModified)
            {
                MLibV.GetSuperviseFolder(out RecommendList);

                string[] sFolderList = new string[RecommendList.Length];

                for (int i = 0; i < RecommendList.Length; i++)
                {
                    sFolderList[i] = RecommendList[i].Path;
                }

                MLibV.ModifiedSuperviseFolder(sFolderList);
            }
            else if (args.Type == UpdateType.RecommendModified)
            {
                MLibV.ModifiedRecommendSuperviseFolder(args.FolderInfo);
            }
        }
        #endregion

        #region MusicLibVirtual通知
        /// <summary>
        /// 監視処理の通知イベント.
        /// </summary>
        private void MLibV_SuperviseFolderEvent(object sender, SuperviseProcEventArgs args)
        {
            // Failed clears the flag just as Finished does, so a failed run does not block later
            // requests.
            if (args.Code == NotifySuperviseProc.Begin)
            {
                UpdateF = true;
            }
            else if (args.Code == NotifySuperviseProc.Finished)
            {
                UpdateF = false;
            }
            else if (args.Code == NotifySuperviseProc.Failed)
            {
                UpdateF = false;
            }
        }
        #endregion


        #region 内部処理

        private int WriteRegisterPort()
        {
            // Tries up to ten ports from 56000 by binding a probe socket; a failed Bind moves on
            // to the next port. With 56000 and 56001 in use, 56002 is returned.
            int iPort = 56000;
            const int iPort_Cnt = 10;

            int iRet = -1;
            Socket Listener = null;

            try
            {
                Listener = new Socket(AddressFamily.InterNetwork,
                    SocketType.Stream, ProtocolType.Tcp);

                if (Listener == null)
                {
                    return iRet;
                }

                // 空き番号
                for (int uiLoop = 0; uiLoop < iPort_Cnt; uiLoop++)
                {
                    IPEndPoint EPoint = new IPEndPoint(IPAddress.Any, iPort);

                    try
                    {
                        Listener.Bind(EPoint);

                        iRet = (((IPEndPoint)Listener.LocalEndPoint).Port);

                        break;
                    }
                    catch
                    {
                        iPort++;
                    }
                }
                // Closing the probe socket frees the port for the TcpChannel to bind.
                Listener.Close();
            }
            catch
            {
            }

            // The port is written only if the key exists and opens for writing. Registry errors
            // are swallowed, and the port is still returned.
            if (iRet != -1)
            {
                try
                {
                    RegistryKey SubKey =
                        Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Sony Corporation\Mcrew Music Server", true);

                    if (SubKey != null)
                    {
                        try
                        {
                            SubKey.SetValue("$port-task", iRet);
                        }
                        catch
                        {
                        }

                        SubKey.Close();
                    }
                }
                catch
                {
                }
            }

            return iRet;
        }

        #endregion
    }
}
