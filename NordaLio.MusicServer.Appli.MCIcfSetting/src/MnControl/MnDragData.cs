/*
 * Holds a list of dragged objects plus the number of the source object, with a fixed clipboard
 * format name.
 */
using System.Collections;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl
{
    public class MnDragData
    {
        public const string ClipFormatString = "MNCLIPDATA";
        public ArrayList SendData;
        //ドロップ先で各オブジェクトの位置を調定するための
        //ドラック元のオブジェクト番号
        public int ParentObjNo;

        public MnDragData()
        {
            SendData = new ArrayList();
        }
    }
}
