/*
 * Read and write access to four stored strings, M0 to M3, that record the trial period.
 */
namespace BELLERO
{
	/// <summary>
	/// 試用期間の開始と終了の刻印を保存する設定。
	/// </summary>
	public interface IPeriodSetting
	{
		string M0 { get; set; }
		string M1 { get; set; }
		string M2 { get; set; }
		string M3 { get; set; }
	}
}
