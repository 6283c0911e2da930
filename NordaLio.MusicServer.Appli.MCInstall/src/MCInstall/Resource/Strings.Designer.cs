namespace MCInstall.Resource {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   このクラスによって使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MCInstall.Resource.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての
        ///   リソース検索に対し、現在のスレッドの CurrentUICulture プロパティをオーバーライド
        ///   します。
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
        
        internal static string BaseName {
            get {
                return ResourceManager.GetString("BaseName", resourceCulture);
            }
        }
        
        internal static string buttonXML {
            get {
                return ResourceManager.GetString("buttonXML", resourceCulture);
            }
        }
        
        internal static string CANCELBUTTON_STR {
            get {
                return ResourceManager.GetString("CANCELBUTTON_STR", resourceCulture);
            }
        }
        
        internal static string CLOSEBUTTON_STR {
            get {
                return ResourceManager.GetString("CLOSEBUTTON_STR", resourceCulture);
            }
        }
        
        internal static string Error1 {
            get {
                return ResourceManager.GetString("Error1", resourceCulture);
            }
        }
        
        internal static string Error10 {
            get {
                return ResourceManager.GetString("Error10", resourceCulture);
            }
        }
        
        internal static string Error11 {
            get {
                return ResourceManager.GetString("Error11", resourceCulture);
            }
        }
        
        internal static string Error2 {
            get {
                return ResourceManager.GetString("Error2", resourceCulture);
            }
        }
        
        internal static string Error3 {
            get {
                return ResourceManager.GetString("Error3", resourceCulture);
            }
        }
        
        internal static string Error4 {
            get {
                return ResourceManager.GetString("Error4", resourceCulture);
            }
        }
        
        internal static string Error5 {
            get {
                return ResourceManager.GetString("Error5", resourceCulture);
            }
        }
        
        internal static string Error6 {
            get {
                return ResourceManager.GetString("Error6", resourceCulture);
            }
        }
        
        internal static string Error7 {
            get {
                return ResourceManager.GetString("Error7", resourceCulture);
            }
        }
        
        internal static string Error8 {
            get {
                return ResourceManager.GetString("Error8", resourceCulture);
            }
        }
        
        internal static string Error9 {
            get {
                return ResourceManager.GetString("Error9", resourceCulture);
            }
        }
        
        internal static string ErrorTitle_1 {
            get {
                return ResourceManager.GetString("ErrorTitle_1", resourceCulture);
            }
        }
        
        internal static string ErrorTitle_10 {
            get {
                return ResourceManager.GetString("ErrorTitle_10", resourceCulture);
            }
        }
        
        internal static string ErrorTitle_11 {
            get {
                return ResourceManager.GetString("ErrorTitle_11", resourceCulture);
            }
        }
        
        internal static string ErrorTitle_2 {
            get {
                return ResourceManager.GetString("ErrorTitle_2", resourceCulture);
            }
        }
        
        internal static string ErrorTitle_3 {
            get {
                return ResourceManager.GetString("ErrorTitle_3", resourceCulture);
            }
        }
        
        internal static string ErrorTitle_4 {
            get {
                return ResourceManager.GetString("ErrorTitle_4", resourceCulture);
            }
        }
        
        internal static string ErrorTitle_5 {
            get {
                return ResourceManager.GetString("ErrorTitle_5", resourceCulture);
            }
        }
        
        internal static string ErrorTitle_6 {
            get {
                return ResourceManager.GetString("ErrorTitle_6", resourceCulture);
            }
        }
        
        internal static string ErrorTitle_7 {
            get {
                return ResourceManager.GetString("ErrorTitle_7", resourceCulture);
            }
        }
        
        internal static string ErrorTitle_8 {
            get {
                return ResourceManager.GetString("ErrorTitle_8", resourceCulture);
            }
        }
        
        internal static string ErrorTitle_9 {
            get {
                return ResourceManager.GetString("ErrorTitle_9", resourceCulture);
            }
        }
        
        internal static string FINISH_STR_REGION {
            get {
                return ResourceManager.GetString("FINISH_STR_REGION", resourceCulture);
            }
        }
        
        internal static string FINISH_STR1 {
            get {
                return ResourceManager.GetString("FINISH_STR1", resourceCulture);
            }
        }
        
        internal static string FINISH_STR2 {
            get {
                return ResourceManager.GetString("FINISH_STR2", resourceCulture);
            }
        }
        
        internal static string FINISH_STR3 {
            get {
                return ResourceManager.GetString("FINISH_STR3", resourceCulture);
            }
        }
        
        internal static string FINISH_STR4 {
            get {
                return ResourceManager.GetString("FINISH_STR4", resourceCulture);
            }
        }
        
        internal static string FINISH_STR5 {
            get {
                return ResourceManager.GetString("FINISH_STR5", resourceCulture);
            }
        }
        
        internal static string INST_STR_REGION {
            get {
                return ResourceManager.GetString("INST_STR_REGION", resourceCulture);
            }
        }
        
        internal static string INST_STR1 {
            get {
                return ResourceManager.GetString("INST_STR1", resourceCulture);
            }
        }
        
        internal static string INST_STR2 {
            get {
                return ResourceManager.GetString("INST_STR2", resourceCulture);
            }
        }
        
        internal static string INSTALLBUTTON_STR {
            get {
                return ResourceManager.GetString("INSTALLBUTTON_STR", resourceCulture);
            }
        }
        
        internal static string INSTLANG {
            get {
                return ResourceManager.GetString("INSTLANG", resourceCulture);
            }
        }
        
        internal static string REBOOTBUTTON_STR {
            get {
                return ResourceManager.GetString("REBOOTBUTTON_STR", resourceCulture);
            }
        }
        
        internal static string TitleOff {
            get {
                return ResourceManager.GetString("TitleOff", resourceCulture);
            }
        }
        
        internal static string TitleOn {
            get {
                return ResourceManager.GetString("TitleOn", resourceCulture);
            }
        }
        
        internal static string WELCOME_STR_REGION {
            get {
                return ResourceManager.GetString("WELCOME_STR_REGION", resourceCulture);
            }
        }
        
        internal static string WELCOME_STR1 {
            get {
                return ResourceManager.GetString("WELCOME_STR1", resourceCulture);
            }
        }
        
        internal static string WELCOME_STR2 {
            get {
                return ResourceManager.GetString("WELCOME_STR2", resourceCulture);
            }
        }
        
        internal static string WELCOME_STR3 {
            get {
                return ResourceManager.GetString("WELCOME_STR3", resourceCulture);
            }
        }
        
        internal static string WELCOME_STR4 {
            get {
                return ResourceManager.GetString("WELCOME_STR4", resourceCulture);
            }
        }
        
        internal static string WELCOME_STR5 {
            get {
                return ResourceManager.GetString("WELCOME_STR5", resourceCulture);
            }
        }
        
        internal static string WELCOME_STR6 {
            get {
                return ResourceManager.GetString("WELCOME_STR6", resourceCulture);
            }
        }
        
        internal static string WELCOME_STR7 {
            get {
                return ResourceManager.GetString("WELCOME_STR7", resourceCulture);
            }
        }
    }
}
