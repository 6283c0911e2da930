// Copied from 020 src/Appli/McWLANSearch/Resource/MnResource.cs (namespace renamed to McLogViewer).
using System;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McLogViewer.Resource
{
    /// <summary>
    /// アプリケーションリソース
    /// </summary>
    public class MnResource
    {
        /// <summary>
        /// Cache of loaded images, keyed by the resolved resource name rather than the name passed
        /// in. Entries are never removed, so every caller asking for the same name gets the same
        /// Image instance.
        /// </summary>
        static System.Collections.Hashtable images = new System.Collections.Hashtable();

        /// <summary>
        /// リソースに必要な文字列リソースの場所
        /// </summary>
        public static ResourceManager stringsRes;

        /// <summary>
        /// リソースに必要なファイルリソースの場所
        /// </summary>
        public static ResourceManager filesRes;

        /// <summary>
        /// リソースに必要なXMLリソースの場所
        /// </summary>
        public static ResourceManager xmlRes;
        
        public MnResource()
        {
        }

        /// <summary>
        /// リソースの初期化
        /// </summary>
        public static void InitResource()
        {
            // This must run before GetString, GetPicture or GetXml is called. GetString
            // dereferences stringsRes directly, so calling it earlier throws a
            // NullReferenceException.
            Assembly thisAss = typeof(MnResource).Assembly;
            stringsRes = new ResourceManager("McLogViewer.Resource.Strings", thisAss);
            filesRes = new ResourceManager("McLogViewer.Resource.Files", thisAss);
        }

        /// <summary>
        /// 画像を取得
        /// </summary>
        /// <param name="name">画像ファイル名</param>
        /// <returns>画像データ</returns>
        public static Image GetPicture(string name)
        {
            // The name is first looked up in the strings table, and the string found there is used
            // as the file resource name. ResourceManager.GetString returns null when the key is
            // absent, so for example GetPicture("logo") with no "logo" string falls back to
            // looking up "logo" itself.
            string filaname = GetString(name);
            if (filaname == null)
            {
                filaname = name;
            }
            // 画像キャッシュチェック
            if (images.ContainsKey(filaname))
            {
                return (Image)images[filaname];
            }
            try
            {
                // If the stored object is not an Image, the cast throws InvalidCastException,
                // which lands in the catch below.
                Image image = (Image)filesRes.GetObject(filaname);
                if (image == null)
                {
                    System.Diagnostics.Trace.WriteLine("Resource File reading error:(" + filaname + ")");
                    // The placeholder 10x10 bitmap is not cached, so each later call for the same
                    // name tries the resource lookup again.
                    return new Bitmap(10, 10);
                }

                // 画像キャッシュに登録する
                images.Add(filaname, image);
                
                return image;
            }
            catch (Exception)
            {
                // catch exception
                System.Diagnostics.Trace.WriteLine("Resource File reading error:(" + filaname + ")");

                // Any failure also returns a fresh, uncached 10x10 bitmap, so callers always get a
                // drawable Image and never null.
                Image image = new Bitmap(10, 10);

                return image;
            }
        }

        /// <summary>
        /// 文字列を取得
        /// </summary>
        /// <param name="name">文字列名</param>
        /// <returns>文字列データ</returns>
        public static string GetString(string name)
        {
            // Returns null when the key is not found, which GetPicture and GetXml rely on to fall
            // back to the raw name.
            string res = stringsRes.GetString(name);
            return res;
        }

        /// <summary>
        /// XMLファイルを取得
        /// </summary>
        /// <param name="name">ファイル名</param>
        /// <returns>ストリーム</returns>
        public static System.IO.Stream GetXml(string name)
        {
            string xmlName;

            // This uses the same name resolution as GetPicture: a mapped string if one exists,
            // otherwise the name as given.
            xmlName = GetString(name);
            if (xmlName == null)
            {
                xmlName = name;
            }
            Assembly nowAssembly2 = Assembly.GetExecutingAssembly();
            // The XML is read as an embedded manifest resource, not through a ResourceManager.
            // GetManifestResourceStream returns null when no resource has this exact prefixed
            // name.
            return nowAssembly2.GetManifestResourceStream("McLogViewer.Resource.XML." + xmlName);
        }
    }
}
