namespace BELLERO.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ShortcutEditor.BELLERO.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        
        internal static System.Drawing.Bitmap MarkFreeTrial {
            get {
                object obj = ResourceManager.GetObject("MarkFreeTrial", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MarkMember0 {
            get {
                object obj = ResourceManager.GetObject("MarkMember0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MarkMember1 {
            get {
                object obj = ResourceManager.GetObject("MarkMember1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MarkMember2 {
            get {
                object obj = ResourceManager.GetObject("MarkMember2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MarkMember3 {
            get {
                object obj = ResourceManager.GetObject("MarkMember3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MarkMember4 {
            get {
                object obj = ResourceManager.GetObject("MarkMember4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MarkRegistered {
            get {
                object obj = ResourceManager.GetObject("MarkRegistered", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string StringCaptionCreateFolder {
            get {
                return ResourceManager.GetString("StringCaptionCreateFolder", resourceCulture);
            }
        }
        
        internal static string StringClose {
            get {
                return ResourceManager.GetString("StringClose", resourceCulture);
            }
        }
        
        internal static string StringDefaultLanguage {
            get {
                return ResourceManager.GetString("StringDefaultLanguage", resourceCulture);
            }
        }
        
        internal static string StringErrActivate {
            get {
                return ResourceManager.GetString("StringErrActivate", resourceCulture);
            }
        }
        
        internal static string StringErrAppAssoc {
            get {
                return ResourceManager.GetString("StringErrAppAssoc", resourceCulture);
            }
        }
        
        internal static string StringErrAppAssocCapFileAssoc {
            get {
                return ResourceManager.GetString("StringErrAppAssocCapFileAssoc", resourceCulture);
            }
        }
        
        internal static string StringErrAppAssocCapPath {
            get {
                return ResourceManager.GetString("StringErrAppAssocCapPath", resourceCulture);
            }
        }
        
        internal static string StringErrAppAssocWin10 {
            get {
                return ResourceManager.GetString("StringErrAppAssocWin10", resourceCulture);
            }
        }
        
        internal static string StringErrAppAssocWin8 {
            get {
                return ResourceManager.GetString("StringErrAppAssocWin8", resourceCulture);
            }
        }
        
        internal static string StringErrAppDissoc7 {
            get {
                return ResourceManager.GetString("StringErrAppDissoc7", resourceCulture);
            }
        }
        
        internal static string StringErrAppDissocVista {
            get {
                return ResourceManager.GetString("StringErrAppDissocVista", resourceCulture);
            }
        }
        
        internal static string StringErrBothRowColSelection {
            get {
                return ResourceManager.GetString("StringErrBothRowColSelection", resourceCulture);
            }
        }
        
        internal static string StringErrCancelValue {
            get {
                return ResourceManager.GetString("StringErrCancelValue", resourceCulture);
            }
        }
        
        internal static string StringErrCantOpenDirectory {
            get {
                return ResourceManager.GetString("StringErrCantOpenDirectory", resourceCulture);
            }
        }
        
        internal static string StringErrCastInt {
            get {
                return ResourceManager.GetString("StringErrCastInt", resourceCulture);
            }
        }
        
        internal static string StringErrCreateAppAssocRegistration {
            get {
                return ResourceManager.GetString("StringErrCreateAppAssocRegistration", resourceCulture);
            }
        }
        
        internal static string StringErrCreateAppAssocRegistrationUI {
            get {
                return ResourceManager.GetString("StringErrCreateAppAssocRegistrationUI", resourceCulture);
            }
        }
        
        internal static string StringErrCreateInternetShortcutObj {
            get {
                return ResourceManager.GetString("StringErrCreateInternetShortcutObj", resourceCulture);
            }
        }
        
        internal static string StringErrCreateLinks {
            get {
                return ResourceManager.GetString("StringErrCreateLinks", resourceCulture);
            }
        }
        
        internal static string StringErrCreateShellLinkObj {
            get {
                return ResourceManager.GetString("StringErrCreateShellLinkObj", resourceCulture);
            }
        }
        
        internal static string StringErrCutNone {
            get {
                return ResourceManager.GetString("StringErrCutNone", resourceCulture);
            }
        }
        
        internal static string StringErrDeleteNone {
            get {
                return ResourceManager.GetString("StringErrDeleteNone", resourceCulture);
            }
        }
        
        internal static string StringErrDeselectedAll {
            get {
                return ResourceManager.GetString("StringErrDeselectedAll", resourceCulture);
            }
        }
        
        internal static string StringErrDifferentHeight {
            get {
                return ResourceManager.GetString("StringErrDifferentHeight", resourceCulture);
            }
        }
        
        internal static string StringErrEditMultiple {
            get {
                return ResourceManager.GetString("StringErrEditMultiple", resourceCulture);
            }
        }
        
        internal static string StringErrEditNoSelection {
            get {
                return ResourceManager.GetString("StringErrEditNoSelection", resourceCulture);
            }
        }
        
        internal static string StringErrEmptyName {
            get {
                return ResourceManager.GetString("StringErrEmptyName", resourceCulture);
            }
        }
        
        internal static string StringErrEmptyPassword {
            get {
                return ResourceManager.GetString("StringErrEmptyPassword", resourceCulture);
            }
        }
        
        internal static string StringErrEmptyPath {
            get {
                return ResourceManager.GetString("StringErrEmptyPath", resourceCulture);
            }
        }
        
        internal static string StringErrEmptyUrl {
            get {
                return ResourceManager.GetString("StringErrEmptyUrl", resourceCulture);
            }
        }
        
        internal static string StringErrEmptyUsername {
            get {
                return ResourceManager.GetString("StringErrEmptyUsername", resourceCulture);
            }
        }
        
        internal static string StringErrFailedToAssocs {
            get {
                return ResourceManager.GetString("StringErrFailedToAssocs", resourceCulture);
            }
        }
        
        internal static string StringErrFailedToDissocs {
            get {
                return ResourceManager.GetString("StringErrFailedToDissocs", resourceCulture);
            }
        }
        
        internal static string StringErrFileNotFound {
            get {
                return ResourceManager.GetString("StringErrFileNotFound", resourceCulture);
            }
        }
        
        internal static string StringErrFileNotFoundOpenParent {
            get {
                return ResourceManager.GetString("StringErrFileNotFoundOpenParent", resourceCulture);
            }
        }
        
        internal static string StringErrFindDisplayName {
            get {
                return ResourceManager.GetString("StringErrFindDisplayName", resourceCulture);
            }
        }
        
        internal static string StringErrGetDisplayNameOf {
            get {
                return ResourceManager.GetString("StringErrGetDisplayNameOf", resourceCulture);
            }
        }
        
        internal static string StringErrGetIDataObject {
            get {
                return ResourceManager.GetString("StringErrGetIDataObject", resourceCulture);
            }
        }
        
        internal static string StringErrGetProcAddress {
            get {
                return ResourceManager.GetString("StringErrGetProcAddress", resourceCulture);
            }
        }
        
        internal static string StringErrIndexOutOfRange {
            get {
                return ResourceManager.GetString("StringErrIndexOutOfRange", resourceCulture);
            }
        }
        
        internal static string StringErrInsertCutNone {
            get {
                return ResourceManager.GetString("StringErrInsertCutNone", resourceCulture);
            }
        }
        
        internal static string StringErrInsertMultiPos {
            get {
                return ResourceManager.GetString("StringErrInsertMultiPos", resourceCulture);
            }
        }
        
        internal static string StringErrInternetLinkGetUrl {
            get {
                return ResourceManager.GetString("StringErrInternetLinkGetUrl", resourceCulture);
            }
        }
        
        internal static string StringErrInvalidChar {
            get {
                return ResourceManager.GetString("StringErrInvalidChar", resourceCulture);
            }
        }
        
        internal static string StringErrInvalidCharFname {
            get {
                return ResourceManager.GetString("StringErrInvalidCharFname", resourceCulture);
            }
        }
        
        internal static string StringErrLcsSolveNotCalled {
            get {
                return ResourceManager.GetString("StringErrLcsSolveNotCalled", resourceCulture);
            }
        }
        
        internal static string StringErrLcsTooLongString {
            get {
                return ResourceManager.GetString("StringErrLcsTooLongString", resourceCulture);
            }
        }
        
        internal static string StringErrLinkArchiverEntryNotFound {
            get {
                return ResourceManager.GetString("StringErrLinkArchiverEntryNotFound", resourceCulture);
            }
        }
        
        internal static string StringErrLinkArchiverNotFound {
            get {
                return ResourceManager.GetString("StringErrLinkArchiverNotFound", resourceCulture);
            }
        }
        
        internal static string StringErrLinkEmptyTarget {
            get {
                return ResourceManager.GetString("StringErrLinkEmptyTarget", resourceCulture);
            }
        }
        
        internal static string StringErrLinkNotFound {
            get {
                return ResourceManager.GetString("StringErrLinkNotFound", resourceCulture);
            }
        }
        
        internal static string StringErrMemoryStreamFromFileTooHuge {
            get {
                return ResourceManager.GetString("StringErrMemoryStreamFromFileTooHuge", resourceCulture);
            }
        }
        
        internal static string StringErrNotRootPath {
            get {
                return ResourceManager.GetString("StringErrNotRootPath", resourceCulture);
            }
        }
        
        internal static string StringErrNoUrl {
            get {
                return ResourceManager.GetString("StringErrNoUrl", resourceCulture);
            }
        }
        
        internal static string StringErrOpenLink {
            get {
                return ResourceManager.GetString("StringErrOpenLink", resourceCulture);
            }
        }
        
        internal static string StringErrOpenPath {
            get {
                return ResourceManager.GetString("StringErrOpenPath", resourceCulture);
            }
        }
        
        internal static string StringErrorInstallState {
            get {
                return ResourceManager.GetString("StringErrorInstallState", resourceCulture);
            }
        }
        
        internal static string StringErrParseDisplayName {
            get {
                return ResourceManager.GetString("StringErrParseDisplayName", resourceCulture);
            }
        }
        
        internal static string StringErrPathEmpty {
            get {
                return ResourceManager.GetString("StringErrPathEmpty", resourceCulture);
            }
        }
        
        internal static string StringErrPathInvalid {
            get {
                return ResourceManager.GetString("StringErrPathInvalid", resourceCulture);
            }
        }
        
        internal static string StringErrPrepareFolder {
            get {
                return ResourceManager.GetString("StringErrPrepareFolder", resourceCulture);
            }
        }
        
        internal static string StringErrPropertyNotFound {
            get {
                return ResourceManager.GetString("StringErrPropertyNotFound", resourceCulture);
            }
        }
        
        internal static string StringErrReactivateSign {
            get {
                return ResourceManager.GetString("StringErrReactivateSign", resourceCulture);
            }
        }
        
        internal static string StringErrReadBytesNoRemain {
            get {
                return ResourceManager.GetString("StringErrReadBytesNoRemain", resourceCulture);
            }
        }
        
        internal static string StringErrReadBytesTooMatch {
            get {
                return ResourceManager.GetString("StringErrReadBytesTooMatch", resourceCulture);
            }
        }
        
        internal static string StringErrReadStream {
            get {
                return ResourceManager.GetString("StringErrReadStream", resourceCulture);
            }
        }
        
        internal static string StringErrSelectedAll {
            get {
                return ResourceManager.GetString("StringErrSelectedAll", resourceCulture);
            }
        }
        
        internal static string StringErrSHCopy {
            get {
                return ResourceManager.GetString("StringErrSHCopy", resourceCulture);
            }
        }
        
        internal static string StringErrSHDelete {
            get {
                return ResourceManager.GetString("StringErrSHDelete", resourceCulture);
            }
        }
        
        internal static string StringErrShellExecute {
            get {
                return ResourceManager.GetString("StringErrShellExecute", resourceCulture);
            }
        }
        
        internal static string StringErrShellLinkLoad {
            get {
                return ResourceManager.GetString("StringErrShellLinkLoad", resourceCulture);
            }
        }
        
        internal static string StringErrShellLinkSave {
            get {
                return ResourceManager.GetString("StringErrShellLinkSave", resourceCulture);
            }
        }
        
        internal static string StringErrShellLinkToPersistFile {
            get {
                return ResourceManager.GetString("StringErrShellLinkToPersistFile", resourceCulture);
            }
        }
        
        internal static string StringErrSHLink {
            get {
                return ResourceManager.GetString("StringErrSHLink", resourceCulture);
            }
        }
        
        internal static string StringErrSHMove {
            get {
                return ResourceManager.GetString("StringErrSHMove", resourceCulture);
            }
        }
        
        internal static string StringErrSHRename {
            get {
                return ResourceManager.GetString("StringErrSHRename", resourceCulture);
            }
        }
        
        internal static string StringErrTerminated {
            get {
                return ResourceManager.GetString("StringErrTerminated", resourceCulture);
            }
        }
        
        internal static string StringErrTimeout {
            get {
                return ResourceManager.GetString("StringErrTimeout", resourceCulture);
            }
        }
        
        internal static string StringErrTooLargeStream {
            get {
                return ResourceManager.GetString("StringErrTooLargeStream", resourceCulture);
            }
        }
        
        internal static string StringErrUnknownActivate {
            get {
                return ResourceManager.GetString("StringErrUnknownActivate", resourceCulture);
            }
        }
        
        internal static string StringErrVerifySign {
            get {
                return ResourceManager.GetString("StringErrVerifySign", resourceCulture);
            }
        }
        
        internal static string StringErrWrongPassword {
            get {
                return ResourceManager.GetString("StringErrWrongPassword", resourceCulture);
            }
        }
        
        internal static string StringErrWrongProductKey {
            get {
                return ResourceManager.GetString("StringErrWrongProductKey", resourceCulture);
            }
        }
        
        internal static string StringFileTypeAll {
            get {
                return ResourceManager.GetString("StringFileTypeAll", resourceCulture);
            }
        }
        
        internal static string StringFileTypeAllType {
            get {
                return ResourceManager.GetString("StringFileTypeAllType", resourceCulture);
            }
        }
        
        internal static string StringMember1 {
            get {
                return ResourceManager.GetString("StringMember1", resourceCulture);
            }
        }
        
        internal static string StringMember2 {
            get {
                return ResourceManager.GetString("StringMember2", resourceCulture);
            }
        }
        
        internal static string StringMember3 {
            get {
                return ResourceManager.GetString("StringMember3", resourceCulture);
            }
        }
        
        internal static string StringMember4 {
            get {
                return ResourceManager.GetString("StringMember4", resourceCulture);
            }
        }
        
        internal static string StringMember5 {
            get {
                return ResourceManager.GetString("StringMember5", resourceCulture);
            }
        }
        
        internal static string StringMember6 {
            get {
                return ResourceManager.GetString("StringMember6", resourceCulture);
            }
        }
        
        internal static string StringMember7 {
            get {
                return ResourceManager.GetString("StringMember7", resourceCulture);
            }
        }
        
        internal static string StringMember8 {
            get {
                return ResourceManager.GetString("StringMember8", resourceCulture);
            }
        }
        
        internal static string StringMember9 {
            get {
                return ResourceManager.GetString("StringMember9", resourceCulture);
            }
        }
        
        internal static string StringMemberRegistered {
            get {
                return ResourceManager.GetString("StringMemberRegistered", resourceCulture);
            }
        }
        
        internal static string StringMemberRegisteredLow {
            get {
                return ResourceManager.GetString("StringMemberRegisteredLow", resourceCulture);
            }
        }
        
        internal static string StringMemberRegisteredLowButProduct {
            get {
                return ResourceManager.GetString("StringMemberRegisteredLowButProduct", resourceCulture);
            }
        }
        
        internal static string StringMenuAddBookmark {
            get {
                return ResourceManager.GetString("StringMenuAddBookmark", resourceCulture);
            }
        }
        
        internal static string StringModuleHandleIsNull {
            get {
                return ResourceManager.GetString("StringModuleHandleIsNull", resourceCulture);
            }
        }
        
        internal static string StringMultimediaTimerDisposed {
            get {
                return ResourceManager.GetString("StringMultimediaTimerDisposed", resourceCulture);
            }
        }
        
        internal static string StringMultimediaTimerIntervalOutOfRange {
            get {
                return ResourceManager.GetString("StringMultimediaTimerIntervalOutOfRange", resourceCulture);
            }
        }
        
        internal static string StringMultimediaTimerSetFailed {
            get {
                return ResourceManager.GetString("StringMultimediaTimerSetFailed", resourceCulture);
            }
        }
        
        internal static string StringNewBookmark {
            get {
                return ResourceManager.GetString("StringNewBookmark", resourceCulture);
            }
        }
        
        internal static string StringNoNextFolder {
            get {
                return ResourceManager.GetString("StringNoNextFolder", resourceCulture);
            }
        }
        
        internal static string StringNoPrevFolder {
            get {
                return ResourceManager.GetString("StringNoPrevFolder", resourceCulture);
            }
        }
        
        internal static string StringNumberTooLarge {
            get {
                return ResourceManager.GetString("StringNumberTooLarge", resourceCulture);
            }
        }
        
        internal static string StringNumberTooSmall {
            get {
                return ResourceManager.GetString("StringNumberTooSmall", resourceCulture);
            }
        }
        
        internal static string StringQueryDeleteAll {
            get {
                return ResourceManager.GetString("StringQueryDeleteAll", resourceCulture);
            }
        }
        
        internal static string StringQueryDeleteSelected {
            get {
                return ResourceManager.GetString("StringQueryDeleteSelected", resourceCulture);
            }
        }
        
        internal static string StringQueryYesNoOverwrite {
            get {
                return ResourceManager.GetString("StringQueryYesNoOverwrite", resourceCulture);
            }
        }
        
        internal static string StringRegistered {
            get {
                return ResourceManager.GetString("StringRegistered", resourceCulture);
            }
        }
        
        internal static string StringRegistExpired {
            get {
                return ResourceManager.GetString("StringRegistExpired", resourceCulture);
            }
        }
        
        internal static string StringRegistMemberInfoNone {
            get {
                return ResourceManager.GetString("StringRegistMemberInfoNone", resourceCulture);
            }
        }
        
        internal static string StringRemainDays {
            get {
                return ResourceManager.GetString("StringRemainDays", resourceCulture);
            }
        }
        
        internal static string StringRemainHours {
            get {
                return ResourceManager.GetString("StringRemainHours", resourceCulture);
            }
        }
        
        internal static string StringRemainMinutes {
            get {
                return ResourceManager.GetString("StringRemainMinutes", resourceCulture);
            }
        }
        
        internal static string StringRemainSeconds {
            get {
                return ResourceManager.GetString("StringRemainSeconds", resourceCulture);
            }
        }
        
        internal static string StrngErrXmlTagNotFound {
            get {
                return ResourceManager.GetString("StrngErrXmlTagNotFound", resourceCulture);
            }
        }
    }
}
