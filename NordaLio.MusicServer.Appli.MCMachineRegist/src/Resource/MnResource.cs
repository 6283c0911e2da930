/*
 * Static access to the assembly's string, image and XML resources. InitResource must run before
 * GetPicture or GetString, because both use the ResourceManager fields it creates. Images are
 * cached by name after their first lookup. XML resources are read as raw manifest streams rather
 * than through xmlRes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.Resource
{
	/// <summary>
	/// Summary description for MnResource.
	/// </summary>
	public class MnResource
	{
		public static ResourceManager stringsRes;
		public static ResourceManager filesRes;
		public static ResourceManager xmlRes;


		/// <summary>
		/// Cache of name to Image for GetPicture; it is never cleared.
		/// </summary>
		static Hashtable images = new Hashtable();

		public MnResource()
		{
		}

		public static void InitResource()
		{
			Assembly asm = typeof(MnResource).Assembly;
			stringsRes = new ResourceManager("MCMachineRegist.Resource.Strings",asm);
			filesRes = new ResourceManager("MCMachineRegist.Resource.Files",asm);
			xmlRes = new ResourceManager("MCMachineRegist.Resource.XML",asm);
		}

		public static System.Drawing.Image GetPicture(string name)
		{
			if(images.ContainsKey(name))
			{
				return (Image)images[name];
			}
			try
			{
				// A missing name makes GetObject return null, and that null is then cached too.
				Image ret = (Image)filesRes.GetObject(name);
				images.Add(name,ret);
				return ret;
			}
			catch(Exception)
			{
				// On failure, a blank 10×10 bitmap is returned and not cached, so a later call
				// tries the lookup again.
				System.Diagnostics.Trace.WriteLine("Failed to Read Resources" + name + ")");
				return new Bitmap(10,10);
			}
		}

		public static string GetString(string name)
		{
			return stringsRes.GetString(name);
		}

		public static Stream GetXml(string name)
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			// Returns null when no embedded file has that name; the caller owns the returned
			// stream and must dispose it.
			return asm.GetManifestResourceStream("MCMachineRegist.Resource.XML."+name);
		}
	}
}
