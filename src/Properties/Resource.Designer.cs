namespace CompareAD.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加、削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS カテゴリのプロパティ ページを再ビルドします。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    
    
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CompareAD.Properties.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての参照に対して
        ///   現在のスレッドの CurrentUICulture プロパティを
        ///   オーバーライドします。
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
        ///   &lt;? xml version=&quot;1.0&quot; encoding=&quot;utf-8\&quot; ?&gt;
        ///&lt;topic id=&quot;2.3.3.5.5&quot; version=&quot;1&quot;&gt;
        ///  &lt;title&gt;アドレスデータを比較する&lt;/title&gt;
        ///  &lt;body&gt;
        ///    &lt;p&gt;アドレスデータと基準アドレスデータを比較し、条件が真ならば“条件が真の時に実行するアクティビティ“へ進みます。偽ならば“条件が真ではない時に実行するアクティビティ”へ進みます。&lt;/p&gt;
        ///  &lt;h3&gt;アドレスデータの設定方法は以下の通りです。&lt;/h3&gt;
        ///    &lt;p&gt;アドレスデータ取得調整となる2つのダミーアクティビティの間に配置してください。アドレスデータの指定はダミーアクティビティへの代入で行います。&lt;/p&gt;
        ///    &lt;p&gt;基準アドレスの指定は「基準アドレス」の値を変更することで行います。&lt;/p&gt;
        ///    &lt;p&gt;&lt;fig&gt;&lt;median [残りの文字列は切り捨てられました]&quot;;.
        /// </summary>
        internal static string DescriptionText {
            get {
                return ResourceManager.GetString("DescriptionText", resourceCulture);
            }
        }
    }
}
