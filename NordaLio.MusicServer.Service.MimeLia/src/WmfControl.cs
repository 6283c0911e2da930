/*
 * Decides how a wrapped media player is shut down, according to an exit-control mode obtained
 * through RegEdit. Wait, Exit and Release each fetch the mode afresh on every call and return the
 * mode they acted on. WaitTime mode sleeps for a wait time, also fetched through RegEdit, before
 * acting; NotExit leaves the player untouched.
 */
using System;

namespace NordaLio.MusicServer.Service.MimeLia
{
    public class WmfControl
    {
        public static WmfExitControl GetExitControl()
        {
            return RegEdit.GetWmfExitControl();
        }

        public static int GetWaitTime()
        {
            return RegEdit.GetWmfWaitTime();
        }

        /// <summary>
        /// Sleeps only in WaitTime mode; every other mode returns at once.
        /// </summary>
        public static WmfExitControl Wait()
        {
            WmfExitControl ret = GetExitControl();
            switch (ret)
            {
                case WmfExitControl.WaitTime:
                    System.Threading.Thread.Sleep(GetWaitTime());
                    break;
            }
            return ret;
        }

        public static WmfExitControl Exit(RenmeVex.WmfWrapper player)
        {
            WmfExitControl ret = GetExitControl();
            if (null != player)
            {
                // Any exception thrown inside this block is swallowed, so callers only see the
                // mode returned.
                try
                {
                    switch (ret)
                    {
                        case WmfExitControl.NotExit:
                            break;
                        case WmfExitControl.WaitTime:
                            System.Threading.Thread.Sleep(GetWaitTime());
                            player.Exit();
                            break;
                        // Original and any unlisted value both call Exit without delay.
                        case WmfExitControl.Original:
                        default:
                            player.Exit();
                            break;
                    }
                }
                catch (Exception)
                {
                    // 処理無し
                }
            }
            return ret;
        }

        public static WmfExitControl Release(RenmeVex.WmfWrapper player)
        {
            WmfExitControl ret = GetExitControl();
            if (null != player)
            {
                try
                {
                    switch (ret)
                    {
                        case WmfExitControl.NotExit:
                            break;
                        // Unlike Exit, WaitTime does not sleep here; every mode except NotExit
                        // releases the COM reference at once.
                        case WmfExitControl.WaitTime:
                        case WmfExitControl.Original:
                        default:
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(player);
                            break;
                    }
                }
                catch (Exception)
                {
                    // 処理無し
                }
            }
            return ret;
        }
    }
}
