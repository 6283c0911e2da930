using System.IO.Ports;
using System.Windows.Forms;
using NordaLio.MusicServer.Library.McDatabase;
using VelroRix;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
    /// <summary>
    /// CDDBスロットデバイス状態
    /// </summary>
    public enum CDSlotState : int
    {
        /// <summary>
        /// ドライブにディスクなし
        /// </summary>
        NODISCSLOT = 0,      
        /// <summary>
        /// ドライブにＴＯＣなし
        /// </summary>
        NOTOCSLOT,
        /// <summary>
        /// ドライブにＴＯＣあり
        /// </summary>
        HAVETOCSLOT,
        /// <summary>
        /// ドライブ開放
        /// </summary>
        TRYOPENSLOT,
        /// <summary>
        /// ドライブアンロード
        /// </summary>
        UNLOADSLOT,
        /// <summary>
        /// ドライブにＴＯＣはないが、内容がブランクメディア
        /// </summary>
        BLANKSLOT
    }

}
