/*
 * Stage-selection top: each stage of each repertoire becomes one list row, and selecting a row
 * passes that repertoire and stage, with a costume icon, to the music unit. Callers set
 * repertoireList and logData, queue stage photos through AddResource, then call Init with the icon
 * list. Init chooses the starting row and runs SelectStage, which also refreshes the photo and
 * singer name for the music unit's current singer.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using MUStory;

/// <summary>
/// 公演選択のトップ. レパートリーのステージを一覧にし、選んだものを楽曲ユニットに出す
/// </summary>
public class MUStoryRegularTopMenu : MUBaseCanvas
{
	/// <summary>
	/// Row label is the music title, a space and the difficulty name.
	/// </summary>
	public class StageInfo : MUUIListItemView.Info
	{
		private MUSelectPerformanceJWData.RepertoireData _repertoire;
		private MUSelectPerformanceJWData.StageData _stage;

		public StageInfo(MUSelectPerformanceJWData.RepertoireData repertoire, MUSelectPerformanceJWData.StageData stage)
			: base(repertoire.music.title + " " + MUStageDifficulty.Infos.GetName(stage.difficulty))
		{
			_repertoire = repertoire;
			_stage = stage;
		}

		public MUSelectPerformanceJWData.RepertoireData repertoire { get { return _repertoire; } }
		public MUSelectPerformanceJWData.StageData stage { get { return _stage; } }
	}

	[SerializeField] private MUUIListViewController _stageList;
	[SerializeField] private MUSelectPerformanceMusicUnit _musicUnit;
	[SerializeField] protected Text _singerName;

	private List<MUSelectPerformanceJWData.RepertoireData> _repertoireList;
	private MUSelectPerformanceJWData.PlayLastLogData _logData;
	private List<StageIconData> _stageIconList = new List<StageIconData>();
	private Dictionary<string, Sprite> _stagePhotos = new Dictionary<string, Sprite>();

	public List<MUSelectPerformanceJWData.RepertoireData> repertoireList
	{
		get { return _repertoireList; }
		set { _repertoireList = value; }
	}

	public MUSelectPerformanceJWData.PlayLastLogData logData
	{
		get { return _logData; }
		set { _logData = value; }
	}

	void Start()
	{
		_stageList.onClickItem.AddListener(SelectStage);
	}

	public override void SetButtonEnable(bool isEnable)
	{
		group.interactable = isEnable;
	}

	public MUSelectPerformanceMusicUnit GetMusicUnit()
	{
		return _musicUnit;
	}

	/// <summary>
	/// ステージ写真 (stage/リソースID)
	/// </summary>
	public void AddResource(List<UUResources.IRequest> requests)
	{
		foreach (var repertoire in _repertoireList)
		{
			foreach (var stage in repertoire.music.stageList)
			{
				foreach (var resource in stage.stageResourceList)
				{
					// Loaded sprites are stored by asset name, while UpdateDetailWindowInfo looks
					// them up by resource ID, so the two names must agree; a failed load stores
					// nothing.
					requests.Add(new UUResources.Request<Sprite>(Path.Combine("stage", resource.resourceId), result => { if (result.asset != null) _stagePhotos[result.asset.name] = result.asset; }));
				}
			}
		}
	}

	/// <summary>
	/// 前回公演したレパートリーがあればそれを選ぶ
	/// </summary>
	public void Init(List<StageIconData> stageIconList)
	{
		_stageIconList = stageIconList;
		var infos = new List<MUUIListItemView.Info>();
		int index = -1;
		foreach (var repertoire in _repertoireList)
		{
			foreach (var stage in repertoire.music.stageList)
			{
				// A row equal to the music unit's current stage always takes the index; failing
				// that, the first row of the first repertoire matching the log's repertoire ID
				// does. For example, with the log on A and the current stage being B's second row,
				// index becomes 0 and then that B row. With no match, index stays -1 and Mathf.Max
				// picks the first row.
				if (stage == _musicUnit.currentStage || (index < 0 && repertoire.repertoireId == _logData.repertoireId))
				{
					index = infos.Count;
				}
				infos.Add(new StageInfo(repertoire, stage));
			}
		}
		_stageList.SetItemInfos(infos);
		if (infos.Count > 0)
		{
			_stageList.selectedIndex = Mathf.Max(index, 0);
			SelectStage(_stageList.selectedIndex);
		}
	}

	public void FinishMoveAction(bool isFinish, System.Action completion, string npcName)
	{
		if (!string.IsNullOrEmpty(npcName))
		{
			_singerName.text = npcName;
		}
		SetButtonEnable(isFinish);
		// completion is called without a null check, so callers must pass one.
		completion();
	}

	public void UpdateDetailWindowInfo()
	{
		Sprite photo = null;
		foreach (var resource in _musicUnit.currentStage.stageResourceList)
		{
			if (resource.singerId == _musicUnit.currentSelectSinger)
			{
				_stagePhotos.TryGetValue(resource.resourceId, out photo);
			}
		}
		_musicUnit.SetStagePhoto(photo);
	}

	public void SetSingerName(int id)
	{
		// ID 0 means no singer and clears the label.
		_singerName.text = id != 0 ? MUChara.Infos.GetName(id) : string.Empty;
	}

	protected virtual void SelectStage(int index)
	{
		var info = (StageInfo)_stageList.GetItemInfo(index);
		Sprite icon = null;
		foreach (var stageIcon in _stageIconList)
		{
			// The last icon whose costume type equals the repertoire's star-attribute key wins;
			// none leaves icon null.
			if (stageIcon.costumeType == MUStarAttrUtil.Infos[(int)info.repertoire.starAttr].key)
			{
				icon = stageIcon.icon;
			}
		}
		_musicUnit.SetStage(info.repertoire, info.stage, icon);
		UpdateDetailWindowInfo();
		SetSingerName(_musicUnit.currentSelectSinger);
	}
}
