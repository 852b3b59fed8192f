/*
 * COM HRESULT constants. The unchecked casts keep the failure codes, whose high bit is set, as
 * negative int values.
 */
namespace BELLERO {
	public class HR {
		public const int S_OK = 0;
		public const int E_INVALIDARG = unchecked((int)0x80070057);
		public const int E_NOTIMPL = unchecked((int)0x80004001);
	}
}
