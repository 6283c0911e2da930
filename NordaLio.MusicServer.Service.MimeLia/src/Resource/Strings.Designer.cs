namespace NordaLio.MusicServer.Service.MimeLia.Resource {
    /// <summary>
    ///   ローカライズされた文字列などを検索する、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NordaLio.MusicServer.Service.MimeLia.Resource.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   現在のスレッドの CurrentUICulture プロパティをすべての
        ///   リソース参照に関してオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   ローカライズされた &quot;Favotire&quot; に類似した文字列を検索します。
        /// </summary>
        internal static string FAVORITE_NAME {
            get {
                return ResourceManager.GetString("FAVORITE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた &quot;ExSmartMyBest&quot; に類似した文字列を検索します。
        /// </summary>
        internal static string SMART_MYBEST {
            get {
                return ResourceManager.GetString("SMART_MYBEST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた &quot;ExSmartNotPlayed&quot; に類似した文字列を検索します。
        /// </summary>
        internal static string SMART_NOTPLAYED {
            get {
                return ResourceManager.GetString("SMART_NOTPLAYED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた &quot;ExSmartRecentlyPlayed&quot; に類似した文字列を検索します。
        /// </summary>
        internal static string SMART_RECENTLYPLAYED {
            get {
                return ResourceManager.GetString("SMART_RECENTLYPLAYED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた &quot;ExSmartWhatNew&quot; に類似した文字列を検索します。
        /// </summary>
        internal static string SMART_WHATNEW {
            get {
                return ResourceManager.GetString("SMART_WHATNEW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた &quot;UserProfile&quot; に類似した文字列を検索します。
        /// </summary>
        internal static string USER_PROFILE {
            get {
                return ResourceManager.GetString("USER_PROFILE", resourceCulture);
            }
        }
    }
}
