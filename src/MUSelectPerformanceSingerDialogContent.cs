/*
 * Lists singer ids by character name and reports the id of the selected row.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シンガー選択ダイアログの中身. 候補のシンガーを並べ、選んだIDを持つ
/// </summary>
public class MUSelectPerformanceSingerDialogContent : MUDialogContent
{
	[SerializeField] private MUUIListViewController _lvc;

	private List<int> _singerIdList;

	public static MUSelectPerformanceSingerDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUSelectPerformanceSingerDialogContent>("Dialog/MUSelectPerformanceSingerDialogContent");
	}

	public int selectSingerId
	{
		// Reads the id list at the selected row, so SetContent must have been called first; rows
		// follow the list order.
		get { return _singerIdList[_lvc.selectedIndex]; }
	}

	public void SetContent(List<int> singerIdList, int currentSingerId)
	{
		_singerIdList = singerIdList;
		var infos = new List<MUUIListItemView.Info>();
		foreach (int id in singerIdList)
		{
			infos.Add(new MUUIListItemView.Info(MUChara.Infos.GetName(id)));
		}
		_lvc.SetItemInfos(infos);
		// IndexOf gives -1 when the current singer is not in the list, and Max turns that into the
		// first row.
		_lvc.selectedIndex = Mathf.Max(singerIdList.IndexOf(currentSingerId), 0);
	}
}
