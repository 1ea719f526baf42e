/*
 * Cast-selection canvas that keeps a list of singer candidates with one current singer, and writes
 * a performer's name, the singer's owner name and four status values into its Text fields.
 * Assigning singerList resets the current singer to the list's first entry, so set
 * currentSingerData after the list when another singer is wanted. UpdateStatusWindow then computes
 * the status and fills the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using PRITALIX;

/// <summary>
/// キャスト選択. シンガー候補と選んだシンガー、演者のステータスを出す
/// </summary>
public class MUStoryRegularSelectCast : MUBaseCanvas
{
	[SerializeField] private Text _performerName;
	[SerializeField] private Text _singerName;
	[SerializeField] private Text _rhythm;
	[SerializeField] private Text _technique;
	[SerializeField] private Text _physical;
	[SerializeField] private Text _charisma;

	private JWDataList<MUSelectPerformanceJWData.PlaySingerList> _singerList;
	private MUSelectPerformanceJWData.PlaySingerList _currentSingerData;

	/// <summary>
	/// 候補が替わると先頭のシンガーを選ぶ
	/// </summary>
	public JWDataList<MUSelectPerformanceJWData.PlaySingerList> singerList
	{
		get { return _singerList; }
		set
		{
			_singerList = value;
			// A null or empty list leaves no current singer, which UpdateStatusWindow shows as an
			// empty singer name.
			_currentSingerData = value != null && value.Count > 0 ? value[0] : null;
		}
	}

	public MUSelectPerformanceJWData.PlaySingerList currentSingerData
	{
		get { return _currentSingerData; }
		set { _currentSingerData = value; }
	}

	public override void SetButtonEnable(bool isEnable)
	{
		// Only the canvas group's interactable flag changes; visibility is untouched.
		group.interactable = isEnable;
	}

	public void UpdateStatusWindow(int performerId, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList, MUStarAttr attr)
	{
		ShowStatus(performerId, MUSelectPerformanceStatusDetailDialogContent.GetStatus(performerId, seriesList, attr, null), _currentSingerData != null ? _currentSingerData.singerOwnerName : string.Empty);
	}

	protected void ShowStatus(int performerId, MUOutputStatus.Status status, string singerName)
	{
		_performerName.text = MUChara.Infos.GetName(performerId);
		_singerName.text = singerName;
		_rhythm.text = status.rhythm.ToString();
		_technique.text = status.technique.ToString();
		_physical.text = status.physical.ToString();
		_charisma.text = status.charisma.ToString();
	}
}
