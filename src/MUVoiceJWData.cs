/*
 * Voice lines read from a response list are grouped by actor into VoicePlayData, which queues
 * audio loads for every line and plays one line per request. Each VoiceSituationData reads its
 * fields from JSON, and its clip is set only when its load completes. Play returns the chosen line
 * even when its clip has not loaded, and in that case nothing is heard.
 */
using System.Collections.Generic;
using UnityEngine;
using PRITALIX;

namespace MUVoiceJWData
{
	/// <summary>
	/// シチュエーションボイス一件. clipはAddResourcesRequestsで読み込まれる.
	/// </summary>
	public class VoiceSituationData : JWData
	{
		private int _actorId;
		public int actorId { get { return _actorId; } }

		private string _situation = string.Empty;

		private string _resourceId = string.Empty;
		public string resourceId { get { return _resourceId; } }

		private string _text = string.Empty;
		public string text { get { return _text; } }

		public AudioClip clip;

		/// <summary>
		/// id is the actor id, so several lines share one id and AtId on the list finds only the
		/// first of them.
		/// </summary>
		public override int id { get { return _actorId; } }

		public override string stringId { get { return _resourceId; } }

		public void AddResourcesRequests(List<UUResources.IRequest> requests)
		{
			MUAudioVoice.AddResourceRequests(requests, _resourceId, result => { clip = result.asset; });
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("actorId", ref _actorId, 0);
			proc.Property("situation", ref _situation, string.Empty);
			proc.Property("resourceId", ref _resourceId, string.Empty);
			proc.Property("text", ref _text, string.Empty);
		}
	}

	public class VoiceSituationDataList : JWDataList<VoiceSituationData>
	{
		public static VoiceSituationDataList CreateWithResponseData(object data)
		{
			// Reads the list from the "result" key of the response; returns null if that key is
			// missing or is not a JSON array.
			return JWData.Create<VoiceSituationDataList>(data, "result");
		}
	}

	/// <summary>
	/// キャラごとのボイス再生データ.
	/// </summary>
	public class VoicePlayData
	{
		public class STDataList
		{
			private List<VoiceSituationData> _list = new List<VoiceSituationData>();
			public List<VoiceSituationData> list { get { return _list; } }

			public void AddResourcesRequests(List<UUResources.IRequest> requests)
			{
				foreach (var data in _list)
					data.AddResourcesRequests(requests);
			}

			public VoiceSituationData Play(SituationType type)
			{
				if (_list.Count == 0)
					return null;
				// UnityEngine.Random.Range with ints excludes the upper bound, so with 3 lines it
				// picks index 0, 1 or 2; any other type always takes the first line.
				var data = type == SituationType.Random ? _list[Random.Range(0, _list.Count)] : _list[0];
				if (data.clip != null)
					MUGameManager.instance.PlayVoiceOneShot(data.clip);
				return data;
			}
		}

		private Dictionary<MUChara.ID, STDataList> _stDataLists = new Dictionary<MUChara.ID, STDataList>();

		public static VoicePlayData GetPlayData(VoiceSituationDataList list)
		{
			var playData = new VoicePlayData();
			foreach (var data in list)
			{
				// actorId is cast straight to the character enum; each distinct id gets its own
				// list, in response order.
				var id = (MUChara.ID)data.actorId;
				STDataList stDataList;
				if (!playData._stDataLists.TryGetValue(id, out stDataList))
				{
					stDataList = new STDataList();
					playData._stDataLists[id] = stDataList;
				}
				stDataList.list.Add(data);
			}
			return playData;
		}

		public STDataList GetSTDataList(MUChara.ID id)
		{
			STDataList stDataList;
			return _stDataLists.TryGetValue(id, out stDataList) ? stDataList : null;
		}

		public void AddResourcesRequests(List<UUResources.IRequest> requests)
		{
			foreach (var stDataList in _stDataLists.Values)
				stDataList.AddResourcesRequests(requests);
		}

		public VoiceSituationData Play(int charaId, SituationType type)
		{
			var stDataList = GetSTDataList((MUChara.ID)charaId);
			// An actor with no lines gives null and plays nothing.
			return stDataList != null ? stDataList.Play(type) : null;
		}
	}
}
