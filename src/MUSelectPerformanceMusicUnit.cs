/*
 * Shows the chosen song's title, difficulty name, ticket cost, attribute icon and stage photo, and
 * keeps the repertoire, stage and singer behind that display. SetStage updates repertoire and
 * stage together, while the singer can also be set directly.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公演する楽曲の表示. 選んだレパートリーとステージ(難易度)、シンガーを持つ
/// </summary>
public class MUSelectPerformanceMusicUnit : MonoBehaviour
{
	[SerializeField] private Text _title;
	[SerializeField] private Text _difficulty;
	[SerializeField] private Text _cost;
	[SerializeField] private Image _attrIcon;
	[SerializeField] private Image _stagePhoto;

	private MUSelectPerformanceJWData.RepertoireData _repertoire;
	private MUSelectPerformanceJWData.StageData _currentStage;
	private int _currentSelectSinger;

	public MUSelectPerformanceJWData.RepertoireData repertoire { get { return _repertoire; } }
	public MUSelectPerformanceJWData.StageData currentStage { get { return _currentStage; } }

	public int currentSelectSinger
	{
		get { return _currentSelectSinger; }
		set { _currentSelectSinger = value; }
	}

	/// <summary>
	/// 別のレパートリーに替わるとシンガーはその先頭に戻る
	/// </summary>
	public void SetStage(MUSelectPerformanceJWData.RepertoireData repertoire, MUSelectPerformanceJWData.StageData stage, Sprite attrIcon)
	{
		// Compared by reference. On the first call the field is still null, so the singer is reset
		// then; picking the same repertoire again keeps the chosen singer.
		if (_repertoire != repertoire)
		{
			var singers = repertoire.GetSingerList();
			// An empty singer list leaves 0 as the singer id.
			_currentSelectSinger = singers.Count > 0 ? singers[0] : 0;
		}
		_repertoire = repertoire;
		_currentStage = stage;
		_title.text = repertoire.music.title;
		_difficulty.text = MUStageDifficulty.Infos.GetName(stage.difficulty);
		_cost.text = "消費チケット " + stage.cost;
		_attrIcon.sprite = attrIcon;
	}

	public void SetStagePhoto(Sprite photo)
	{
		_stagePhoto.sprite = photo;
	}
}
