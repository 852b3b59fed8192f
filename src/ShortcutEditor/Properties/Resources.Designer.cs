namespace ShortcutEditor.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ShortcutEditor.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        internal static System.Drawing.Bitmap _32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("_32", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap _48 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("_48", resourceCulture)));
            }
        }
        
        internal static string StringDisplayName {
            get {
                return ResourceManager.GetString("StringDisplayName", resourceCulture);
            }
        }
        
        internal static string StringHomepageUrl {
            get {
                return ResourceManager.GetString("StringHomepageUrl", resourceCulture);
            }
        }
        
        internal static string StringUsageUrl {
            get {
                return ResourceManager.GetString("StringUsageUrl", resourceCulture);
            }
        }
        
        internal static string StringRegistUrl {
            get {
                return ResourceManager.GetString("StringRegistUrl", resourceCulture);
            }
        }
        
        internal static string StringRegistExpired {
            get {
                return ResourceManager.GetString("StringRegistExpired", resourceCulture);
            }
        }
        
        internal static string StringRegistRemain {
            get {
                return ResourceManager.GetString("StringRegistRemain", resourceCulture);
            }
        }
        
        internal static string StringAddData {
            get {
                return ResourceManager.GetString("StringAddData", resourceCulture);
            }
        }
        
        internal static string StringAddDupData {
            get {
                return ResourceManager.GetString("StringAddDupData", resourceCulture);
            }
        }
        
        internal static string StringUpdateData {
            get {
                return ResourceManager.GetString("StringUpdateData", resourceCulture);
            }
        }
        
        internal static string StringUpdateFoundSameData {
            get {
                return ResourceManager.GetString("StringUpdateFoundSameData", resourceCulture);
            }
        }
        
        internal static string StringUpdateNotFoundData {
            get {
                return ResourceManager.GetString("StringUpdateNotFoundData", resourceCulture);
            }
        }
        
        internal static string StringSaveData {
            get {
                return ResourceManager.GetString("StringSaveData", resourceCulture);
            }
        }
        
        internal static string StringSaveErrData {
            get {
                return ResourceManager.GetString("StringSaveErrData", resourceCulture);
            }
        }
        
        internal static string StringQueryDelete {
            get {
                return ResourceManager.GetString("StringQueryDelete", resourceCulture);
            }
        }
        
        internal static string StringErrSearchFolder {
            get {
                return ResourceManager.GetString("StringErrSearchFolder", resourceCulture);
            }
        }
        
        internal static string StringErrSearchTarget {
            get {
                return ResourceManager.GetString("StringErrSearchTarget", resourceCulture);
            }
        }
        
        internal static string StringQueryDirtyClose {
            get {
                return ResourceManager.GetString("StringQueryDirtyClose", resourceCulture);
            }
        }
        
        internal static string StringExpired {
            get {
                return ResourceManager.GetString("StringExpired", resourceCulture);
            }
        }
        
        internal static string StringErrorNonDirty {
            get {
                return ResourceManager.GetString("StringErrorNonDirty", resourceCulture);
            }
        }
        
        internal static string StringErrorNonDirtyInSel {
            get {
                return ResourceManager.GetString("StringErrorNonDirtyInSel", resourceCulture);
            }
        }
        
        internal static string StringErrNoSelection {
            get {
                return ResourceManager.GetString("StringErrNoSelection", resourceCulture);
            }
        }
        
        internal static string StringErrReloadNonTargetColumn {
            get {
                return ResourceManager.GetString("StringErrReloadNonTargetColumn", resourceCulture);
            }
        }
        
        internal static string StringErrOpenCellInvalidColumn {
            get {
                return ResourceManager.GetString("StringErrOpenCellInvalidColumn", resourceCulture);
            }
        }
        
        internal static string StringErrorNoShortcutFiles {
            get {
                return ResourceManager.GetString("StringErrorNoShortcutFiles", resourceCulture);
            }
        }
        
        internal static string StringHeaderNo {
            get {
                return ResourceManager.GetString("StringHeaderNo", resourceCulture);
            }
        }
        
        internal static string StringHeaderFname {
            get {
                return ResourceManager.GetString("StringHeaderFname", resourceCulture);
            }
        }
        
        internal static string StringHeaderFolder {
            get {
                return ResourceManager.GetString("StringHeaderFolder", resourceCulture);
            }
        }
        
        internal static string StringHeaderTarget {
            get {
                return ResourceManager.GetString("StringHeaderTarget", resourceCulture);
            }
        }
        
        internal static string StringHeaderTargetEntry {
            get {
                return ResourceManager.GetString("StringHeaderTargetEntry", resourceCulture);
            }
        }
        
        internal static string StringHeaderWorkingDir {
            get {
                return ResourceManager.GetString("StringHeaderWorkingDir", resourceCulture);
            }
        }
        
        internal static string StringHeaderState {
            get {
                return ResourceManager.GetString("StringHeaderState", resourceCulture);
            }
        }
        
        internal static string StringStateUndefined {
            get {
                return ResourceManager.GetString("StringStateUndefined", resourceCulture);
            }
        }
        
        internal static string StringStateFound {
            get {
                return ResourceManager.GetString("StringStateFound", resourceCulture);
            }
        }
        
        internal static string StringStateNotFound {
            get {
                return ResourceManager.GetString("StringStateNotFound", resourceCulture);
            }
        }
    }
}
