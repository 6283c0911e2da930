/*
 * Gives static access to the assembly's embedded resources. InitResource must run first, because
 * GetPicture and GetString use the managers it creates. GetPicture caches images by name and
 * returns a blank 10x10 bitmap whenever a lookup fails, logging the failure with Trace. GetXml
 * reads a manifest stream directly instead of going through xmlRes.
 */
namespace NordaLio.MusicServer.Appli.MCInstall.Resource
{
	using System;
	using System.Drawing;
	using System.Resources;
	using System.Reflection;
	using System.IO;
	using System.Collections;
	using System.Diagnostics;

	public class MnResource
	{
		public static ResourceManager stringsRes;
		public static ResourceManager filesRes;
		public static ResourceManager xmlRes;
		
		private static Hashtable images = new Hashtable();

		public static void InitResource()
		{
			Assembly ExecAssembly = typeof(MnResource).Assembly;

			stringsRes = new ResourceManager("MCInstall.Resource.Strings", ExecAssembly);
			filesRes   = new ResourceManager("MCInstall.Resource.Files", ExecAssembly);
			xmlRes     = new ResourceManager("MCInstall.Resource.XML", ExecAssembly);
		}

		public static Image GetPicture(string name)
		{
			if (images.ContainsKey(name))
			{
				return (Image)images[name];
			}
			try
			{
				Image img = (Image)filesRes.GetObject(name);
				if (img == null)
				{
					Trace.WriteLine("Failed to Read Resources(" + name + ")");
					// The blank bitmap is not cached, so every later call for this name tries the
					// lookup again.
					return new Bitmap(10, 10);
				}
				images.Add(name, img);
				return img;
			}
			catch (System.Exception)
			{
				Trace.WriteLine("Failed to Read Resources(" + name + ")");
				return new Bitmap(10, 10);
			}
		}
		public static string GetString(string name)
		{
			return stringsRes.GetString(name);
		}

		public static Stream GetXml(string name)
		{
			Assembly ExecAssembly = Assembly.GetExecutingAssembly();
			// Returns null when no resource has this name.
			return ExecAssembly.GetManifestResourceStream("MCInstall.Resource.XML." + name);
		}
	}
}
