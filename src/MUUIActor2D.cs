/*
 * Shows a talking 2D actor. AddResourcesRequests queues the actor2d prefab, whose load callback
 * instantiates it under the container, and PlayVoice puts the text of the voice entry picked for a
 * situation into the caption.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 話す2Dアクター (actor2d のプレハブ) と台詞
/// </summary>
public class MUUIActor2D : MonoBehaviour
{
	[SerializeField] string _prefabName = "kate_00100";
	[SerializeField] GameObject _container;
	[SerializeField] Text _text;

	MUVoiceJWData.VoicePlayData.STDataList _voicePlayData;

	public MUVoiceJWData.VoicePlayData.STDataList voicePlayData
	{
		set { _voicePlayData = value; }
	}

	public void AddResourcesRequests(List<UUResources.IRequest> requests)
	{
		requests.Add(new UUResources.Request<GameObject>("actor2d/" + _prefabName, r =>
		{
			if (r.asset != null)
			{
				var actor = Instantiate(r.asset) as GameObject;
				actor.transform.SetParent(_container.transform, false);
			}
		}));
	}

	public void PlayVoice(MUVoiceJWData.SituationType type)
	{
		var data = _voicePlayData != null ? _voicePlayData.Play(type) : null;
		// With no voice data set, or no entry for the situation, the caption is cleared.
		_text.text = data != null ? data.text : string.Empty;
	}
}
