using System.Windows.Forms;

namespace BELLERO
{
	/// <summary>
	/// SimpleListViewManager が表示する 1 行分のデータ。
	/// </summary>
	public interface ISimpleListViewItemData
	{
		ListViewItem CreateListViewItem();
	}
}
