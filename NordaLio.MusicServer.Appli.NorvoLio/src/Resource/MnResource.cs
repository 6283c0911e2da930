/*
 * Gives static access to strings, images and embedded XML. InitResource must run first, since it
 * creates the managers from GuiMain's assembly. GetPicture and GetXml look the given name up in
 * the string table and fall back to the name itself when no entry exists.
 */
using System;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Collections;
using System.Diagnostics;
using System.Drawing;

namespace NordaLio.MusicServer.Appli.NorvoLio.Resource {
	public class MnResource {
		public static ResourceManager stringsRes;
		public static ResourceManager filesRes;
		public static ResourceManager xmlRes;

		private static Hashtable images = new Hashtable();

		public MnResource() { }

		public static void InitResource() {
			Assembly AssyTmp = typeof(GuiMain).Assembly;
			stringsRes = new ResourceManager("NorvoLio.Resource.Strings", AssyTmp);
			filesRes = new ResourceManager("NorvoLio.Resource.Files", AssyTmp);
		}

		public static Image GetPicture(string name) {
			string tmpName = GetString(name);
			if (tmpName == null) {
				tmpName = name;
			}

			if (images.ContainsKey(tmpName)) {
				return (Image)images[tmpName];
			} else {
				// Found images are cached by resolved name. A missing image yields a new, uncached
				// 10 by 10 bitmap, so each later call retries the lookup.
				try {
					Image tmp = (Image)filesRes.GetObject(tmpName);
					if (tmp == null) throw new MissingManifestResourceException(tmpName);
					images.Add(tmpName, tmp);
					return tmp;
				} catch (Exception) {
					Trace.WriteLine("Resource File reading error:(" + tmpName + ")");
					return new System.Drawing.Bitmap(10, 10);
				}
			}
		}

		public static string GetString(string name) {
			return stringsRes.GetString(name);
		}

		public static Stream GetXml(string name) {
			string tmpName = GetString(name);
			if (tmpName == null) {
				tmpName = name;
			}
			Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();
			// GetManifestResourceStream returns null when no resource has this name.
			return assem.GetManifestResourceStream("NorvoLio.Resource.XML." + tmpName);
		}
	}
}
