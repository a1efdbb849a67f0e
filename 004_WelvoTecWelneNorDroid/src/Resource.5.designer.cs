#pragma warning disable 1591

namespace WelvoTec.WelneNor.Droid
{
	/// <summary>
	/// Auto-generated class - do not edit! Will not be saved automatically.
	/// </summary>
	public partial class Resource
	{
			public partial class Styleable
			{
				private Styleable()
				{
				}
			}

		/// <summary>
		/// Xml configuration files for the application.
		/// </summary>
		public partial class Xml
		{
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Xml()
			{
			}

			// aapt resource value: 0x7f130000
			public const int image_share_filepaths = 2131951616;
			
			// aapt resource value: 0x7f130001
			public const int xamarin_essentials_fileprovider_file_paths = 2131951617;
			
		}
	}
}
#pragma warning restore 1591
