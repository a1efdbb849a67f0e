/*
 * Holds source-control build details as compile-time constants in nested classes, so code in the
 * assembly can read branch, commit and version values without looking them up at run time.
 */
namespace Xamarin.Forms.Xaml
{
	internal class ThisAssembly
	{
		public class Git
		{
			/// <summary>
			/// IsDirtyString holds the same flag as IsDirty, but as text.
			/// </summary>
			public const bool IsDirty = false;
			public const string IsDirtyString = "false";
			public const string Branch = "release-5.0.0-sr5";
			public const string Commit = "13cfd797c";
			public const string Sha = "13cfd797c1783ff36669e4ee9bb2839553a8256e";
			public const string Commits = "747";
			public const string Tag = "release-5.0.0-sr5";
			public const string BaseTag = "release-5.0.0-sr5";

			public class BaseVersion
			{
				public const string Major = "5";
				public const string Minor = "0";
				public const string Patch = "0";
			}

			public class SemVer
			{
				public const string Major = "5";
				public const string Minor = "0";
				/// <summary>
				/// This Patch value matches Commits rather than BaseVersion.Patch.
				/// </summary>
				public const string Patch = "747";
				public const string Label = "";
				public const string DashLabel = "";
				public const string Source = "File";
			}
		}
	}
}
