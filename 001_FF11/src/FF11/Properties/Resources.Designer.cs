namespace FF11.Properties
{
	// この厳密に型指定されたリソース クラスは、文字列を検索する、などのリソースを
	// 検索するために、ResGen または Visual Studio などのツールによって
	// StronglyTypedResourceBuilder クラスを使って自動的に作成されました。
	// メンバーを追加または削除するには、.ResX ファイルを編集し、ResGen を /str オプションと共に
	// 再実行するか、VS プロジェクトをビルドし直してください。
	// [Visual Basic の場合]
	// ResGen アプリケーションは、
	// Strongly Typed リソース クラスを出力するための /str:vb オプションをサポートしています。
	// 別のバージョンの ResGen を使って Resources.Designer.cs を作成しないでください。Resources.resx
	// を編集すると、VS ビルド プロセスによって Resources.Designer.cs の次のビルドで
	// 新しいバージョンが再作成され、変更が上書きされないと思われます。

	/// <summary>
	///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
	/// </summary>
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class Resources
	{

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources()
		{
		}

		/// <summary>
		///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Advanced )]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ( object.ReferenceEquals( resourceMan, null ) )
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager( "FF11.Properties.Resources", typeof( Resources ).Assembly );
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   すべてに厳密な型指定のリソース ルックアップを上書きして、現在のスレッドの CurrentUICulture プロパティを
		///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Advanced )]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
	}
}
