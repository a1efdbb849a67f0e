/*
 * Lazily creates one ResourceManager for the Properties.Resource resources of this assembly and
 * exposes two error strings through it. Each property calls GetString by key on every access, so
 * the text follows the current UI culture.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resource() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Created on first use and kept for later calls. Two threads racing here may each
                // build one, and the later assignment wins.
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("WelvoTec.WelneNor.CrossPlatform.Properties.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static string Error_PageModelExecutionOnPushToModal {
            get {
                // GetString returns null when the key is absent from the resources.
                return ResourceManager.GetString("Error_PageModelExecutionOnPushToModal");
            }
        }
        
        public static string Error_PageModelExecutionPostPushToModal {
            get {
                return ResourceManager.GetString("Error_PageModelExecutionPostPushToModal");
            }
        }
    }
}
