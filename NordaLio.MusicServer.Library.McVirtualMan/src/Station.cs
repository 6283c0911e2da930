/*
 * Models a web radio station stored in an ItemData record and linked to the VirtualWebRadio that
 * owns it. The station also holds a program collection. Reading ProgramItems tags that collection
 * with this station's ObjectID. Setting a URL on the station that is currently playing stops its
 * current program.
 */
using System;
using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	public class Station : ObjectItem
	{
		ProgramCollection PProgramCollection;

		VirtualWebRadio WebRadio;

		internal Station(VirtualWebRadio virtualwebradio)
		{
			WebRadio = virtualwebradio;
			PProgramCollection = new ProgramCollection(virtualwebradio);
		}

		protected override ObjectCollection CreateObjectCollection(DataItemCollection collection)
		{
			return null;
		}

		/// <summary>
		///		番組コレクションを取得
		/// </summary>
		public ProgramCollection ProgramItems
		{
			get
			{
				// The parent station ID is set again on every read, so the collection always
				// carries this station's current ObjectID.
				if (PProgramCollection != null)
					PProgramCollection.SetParentStationID(ObjectID);
				return PProgramCollection;
			}
		}

		/// <summary>
		///		Shortcut URL
		/// </summary>
		public override string URL
		{
			get
			{
				return this.ItemData.URL;
			}
			set
			{
				// An empty value leaves the stored URL unchanged. A longer value is cut to 255
				// characters, so a 300-character URL keeps its first 255.
				if (!value.Equals(""))
				{
					string buff = value;
					if (value.Length > 255)
						buff = value.Substring(0, 255);
					this.ItemData.URL = buff;
					if (ObjectID == WebRadio.CurrentStationID)
					{
						ProgramItems.StopCurrentOff();
					}
				}
			}
		}

		public override AsxEncoding TextEncode
		{
			get
			{
				return VirtualWebRadio.ConvertTextEncode(this.ItemData.TextEncode);
			}
			set
			{
				string buff = VirtualWebRadio.ConvertTextEncode(value);
				// The encoding is stored only when the conversion gives a non-empty string;
				// otherwise the old value stays.
				if (!buff.Equals(""))
					this.ItemData.TextEncode = buff;
			}
		}

		public override bool IsCurrent
		{
			get
			{
				bool ret = false;
				if ((WebRadio != null) && (WebRadio.CurrentStationID == this.ObjectID))
					ret = true;
				return ret;
			}
		}
	}
}
