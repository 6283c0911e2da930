/*
 * Holds a list of items and a parent object number as one drag-and-drop payload under a custom
 * clipboard format.
 */
using System.Collections;
namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
	public class MnDragData
	{
		public const string ClipFormatString = "MNCLIPDATA";
		public System.Collections.ArrayList SendData;

		public int ParentObjNo;//親オブジェクト指定番号

		public MnDragData()
		{
			SendData = new System.Collections.ArrayList();
		}
	}
}
