namespace MCIcfSetting.Resource {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して ResGen
    // を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Files {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Files() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager のインスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MCIcfSetting.Resource.Files", typeof(Files).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   現在のスレッドの CurrentUICulture プロパティをすべての
        ///   リソースの参照に使用するオーバーライドします。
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
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap Base_Icfbmp {
            get {
                object obj = ResourceManager.GetObject("Base_Icfbmp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap Base_Msg2bmp {
            get {
                object obj = ResourceManager.GetObject("Base_Msg2bmp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap Base_Msgbmp {
            get {
                object obj = ResourceManager.GetObject("Base_Msgbmp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap buttonpng {
            get {
                object obj = ResourceManager.GetObject("buttonpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap connectpng {
            get {
                object obj = ResourceManager.GetObject("connectpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap dialog_barpng {
            get {
                object obj = ResourceManager.GetObject("dialog_barpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap Partsbmp {
            get {
                object obj = ResourceManager.GetObject("Partsbmp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap scrollpng {
            get {
                object obj = ResourceManager.GetObject("scrollpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOff_DEpng {
            get {
                object obj = ResourceManager.GetObject("TitleOff_DEpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOff_FRpng {
            get {
                object obj = ResourceManager.GetObject("TitleOff_FRpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOffMsg_DEpng {
            get {
                object obj = ResourceManager.GetObject("TitleOffMsg_DEpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOffMsg_FRpng {
            get {
                object obj = ResourceManager.GetObject("TitleOffMsg_FRpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOffMsg2_DEpng {
            get {
                object obj = ResourceManager.GetObject("TitleOffMsg2_DEpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOffMsg2_FRpng {
            get {
                object obj = ResourceManager.GetObject("TitleOffMsg2_FRpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOffMsg2png {
            get {
                object obj = ResourceManager.GetObject("TitleOffMsg2png", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOffMsgpng {
            get {
                object obj = ResourceManager.GetObject("TitleOffMsgpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOffpng {
            get {
                object obj = ResourceManager.GetObject("TitleOffpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOn_DEpng {
            get {
                object obj = ResourceManager.GetObject("TitleOn_DEpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOn_FRpng {
            get {
                object obj = ResourceManager.GetObject("TitleOn_FRpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOnMsg_DEpng {
            get {
                object obj = ResourceManager.GetObject("TitleOnMsg_DEpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOnMsg_FRpng {
            get {
                object obj = ResourceManager.GetObject("TitleOnMsg_FRpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOnMsg2_DEpng {
            get {
                object obj = ResourceManager.GetObject("TitleOnMsg2_DEpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOnMsg2_FRpng {
            get {
                object obj = ResourceManager.GetObject("TitleOnMsg2_FRpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOnMsg2png {
            get {
                object obj = ResourceManager.GetObject("TitleOnMsg2png", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOnMsgpng {
            get {
                object obj = ResourceManager.GetObject("TitleOnMsgpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TitleOnpng {
            get {
                object obj = ResourceManager.GetObject("TitleOnpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に型指定された、ローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap windowpng {
            get {
                object obj = ResourceManager.GetObject("windowpng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

    }
}
