/*
 * Gives typed access to localized strings in this assembly's WebflowResources resource set, such
 * as the message State.OnAction throws for an unknown action name.
 */
namespace Lorsavik.Web.Flow.Resources
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class WebflowResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal WebflowResources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The ResourceManager is built on first access and kept in resourceMan, so later
                // lookups reuse it.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lorsavik.Web.Flow.Resources.WebflowResources", typeof(WebflowResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }


        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Common_InvalidActionName {
            get {
                // State.OnAction formats this string with the action name first and then the state
                // name.
                return ResourceManager.GetString("Common_InvalidActionName", resourceCulture);
            }
        }
    }
}
