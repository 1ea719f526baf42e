/*
 * Models a song's missions in three kinds (score, combo and play count), with the best record for
 * each kind. The root holds one MissionSetData, which loads three lists of MissionData; each
 * mission carries a target value, claim flags and a reward. The mission kind is not among the
 * loaded keys. MissionSetData stamps it onto every mission after loading, based on the list the
 * mission sits in, and GetConditionText then picks its wording from that kind.
 */
using System.Collections.Generic;
using PRITALIX;

/// <summary>
/// 楽曲課題. スコア、コンボ、プレイ回数の三種類の課題と、それぞれの最高記録.
/// </summary>
public class MURepertoireMissionData : JWData
{
	/// <summary>
	/// Set by MissionSetData.SetType from the list that contains the mission, not loaded per
	/// mission.
	/// </summary>
	public enum MissionType
	{
		Score,
		Combo,
		Play,
	}

	/// <summary>
	/// 課題の報酬.
	/// </summary>
	public class RewardData : MUGeneralItemData
	{
		public string GetRewardText()
		{
			// Formats the reward as name×num; for example, a name X with num 3 gives X×3.
			return string.Format("{0}×{1}", name, num);
		}
	}

	/// <summary>
	/// 課題一つ. valueが達成に必要な値.
	/// </summary>
	public class MissionData : JWData
	{
		private MissionType _type;
		private int _value;
		private bool _isGet;
		private bool _isNewGet;
		private RewardData _reward;

		public MissionType type { get { return _type; } set { _type = value; } }
		public int value { get { return _value; } }
		public bool isGet { get { return _isGet; } }
		public bool isNewGet { get { return _isNewGet; } }
		public RewardData reward { get { return _reward; } }

		public string GetConditionText()
		{
			// Score is the default branch, so a mission whose type was never set reads as a score
			// mission. The #,0 format groups thousands, so 12000 shows as 12,000 where the culture
			// uses commas.
			switch (_type)
			{
				case MissionType.Combo:
					return string.Format("{0:#,0}コンボ以上達成", _value);
				case MissionType.Play:
					return string.Format("{0:#,0}回プレイ", _value);
				default:
					return string.Format("スコア{0:#,0}以上達成", _value);
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("value", ref _value, 0);
			proc.Property("isGet", ref _isGet, false);
			proc.Property("isNewGet", ref _isNewGet, false);
			proc.DataProperty("reward", ref _reward, this);
		}
	}

	/// <summary>
	/// 一曲分の課題. 種類ごとの最高記録と課題の一覧.
	/// </summary>
	public class MissionSetData : JWData
	{
		private int _maxScore;
		private int _maxCombo;
		private int _playCount;
		private List<MissionData> _scoreList = new List<MissionData>();
		private List<MissionData> _comboList = new List<MissionData>();
		private List<MissionData> _playList = new List<MissionData>();

		public int maxScore { get { return _maxScore; } }
		public int maxCombo { get { return _maxCombo; } }
		public int playCount { get { return _playCount; } }
		public List<MissionData> scoreList { get { return _scoreList; } }
		public List<MissionData> comboList { get { return _comboList; } }
		public List<MissionData> playList { get { return _playList; } }

		public void AddResourcesRequests(List<UUResources.IRequest> requests)
		{
			// Walks the three lists in turn and lets each reward add its resource requests to the
			// shared list; missions without a reward add nothing.
			foreach (var list in new[] { _scoreList, _comboList, _playList })
			{
				foreach (var mission in list)
				{
					if (mission.reward != null)
					{
						mission.reward.AddResourcesRequests(requests);
					}
				}
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("maxScore", ref _maxScore, 0);
			proc.Property("maxCombo", ref _maxCombo, 0);
			proc.Property("playCount", ref _playCount, 0);
			proc.DataProperty("scoreList", ref _scoreList, this);
			proc.DataProperty("comboList", ref _comboList, this);
			proc.DataProperty("playList", ref _playList, this);
			// Must run after the three DataProperty calls, since it tags the missions those calls
			// placed in the lists.
			SetType(_scoreList, MissionType.Score);
			SetType(_comboList, MissionType.Combo);
			SetType(_playList, MissionType.Play);
		}

		static void SetType(List<MissionData> list, MissionType type)
		{
			// Returns early for a null list, so a missing list only leaves that kind untagged.
			if (list == null)
			{
				return;
			}
			foreach (var mission in list)
			{
				mission.type = type;
			}
		}
	}

	private MissionSetData _missionDataList;

	public MissionSetData missionDataList { get { return _missionDataList; } }

	protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		proc.DataProperty("missionDataList", ref _missionDataList, this);
	}
}
