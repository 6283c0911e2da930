/*
 * Loads images, strings and embedded XML streams from this assembly's resources through static
 * members. GetString needs InitResource to have assigned the ResourceManager fields first;
 * GetPicture without it lands in its catch and returns the blank placeholder. GetXml reads the
 * manifest stream directly and needs no setup. Successfully loaded images are cached by name.
 */
using System;
using System.IO;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Diagnostics;
using System.Collections;

namespace NordaLio.MusicServer.Appli.MCIcfSetting2.Resource
{
	/// <summary>
	/// リソースを管理するクラス。
	/// </summary>
	public class MnResource
	{
		/// <summary>
		///コンストラクタ
		/// </summary>
		public MnResource()
		{
		}

		/// <summary>
		/// リソースを初期化する
		/// </summary>
		public static void InitResource()
		{
			///使用するリソースを更新する
			Assembly resourceAssembly = typeof(MnResource).Assembly;
			///ローカライズした文字列リソースを使用する場合
			stringsRes = new ResourceManager("MCIcfSetting2.Resource.Strings", resourceAssembly); 
			///ローカライズしたファイルリソースを使用する場合
			filesRes = new ResourceManager("MCIcfSetting2.Resource.Files", resourceAssembly);
			///ローカライズしたXMLを使用する場合
			xmlRes = new ResourceManager("MCIcfSetting2.Resource.XML", resourceAssembly);
		}

		/// <summary>
		///リソースから画像を得る
		/// </summary>
		/// <param name="name">画像の名前</param>
		/// <returns>リソースから得た画像</returns>
		public static Image GetPicture(string name)
		{
			// A cache hit returns the same Image instance every time, so all callers share it.
			if(images.ContainsKey(name))
			{
				///すでに画像が読み込まれていれば、それを返す
				return (Image)images[name];
			}

			///画像を読み込む
			try
			{
				Image imageData = (Image)filesRes.GetObject(name);
				if(imageData == null)
				{
					// Turning a null lookup into an exception sends it to the catch below, so a
					// missing image is logged and never cached.
					throw new MissingManifestResourceException(name);
				}
				images.Add(name, imageData);
				return imageData;
			}
			catch(Exception)
			{
				/// 画像がなかった場合は、空白の画像を返す
				/// エラーで落とさないようにした
				Trace.WriteLine("Failed to Read Resources.("+name+")");
				// Failures are not cached, so each later call for that name retries the load and
				// yields a new 10x10 blank bitmap.
				return new Bitmap(10, 10);
			}
		}

		/// <summary>
		/// 文字列を読み込む
		/// </summary>
		/// <param name="name">文字列のキー</param>
		/// <returns>読み込んだ文字列</returns>
		public static string GetString(string name)
		{
			return stringsRes.GetString(name);
		}

	
		/// <summary>
		///XMLを読み込む
		/// </summary>
		/// <param name="name">読み込むファイル名</param>
		/// <returns>読み込んだファイルのストリーム</returns>
		public static Stream GetXml(string name)
		{
			Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
			// The name is appended to a fixed prefix, so "a.xml" becomes
			// "MCIcfSetting2.Resource.XML.a.xml". This reads the executing assembly's manifest,
			// not xmlRes.
			return asm.GetManifestResourceStream("MCIcfSetting2.Resource.XML."+name);
		}

		/// <summary>
		///文字列リソース
		/// </summary>
		public static ResourceManager stringsRes;

		/// <summary>
		/// ファイルリソース
		/// </summary>
		public static ResourceManager filesRes;

		/// <summary>
		/// xmlリソース
		/// </summary>
		public static ResourceManager xmlRes;
		/// <summary>
		/// Keyed by resource name and filled only by GetPicture after a successful load.
		/// </summary>
		private static Hashtable images = new Hashtable();
	}
}
