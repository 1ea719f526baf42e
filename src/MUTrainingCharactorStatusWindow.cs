/*
 * Training-screen actor panel. SetInfo swaps in a new portrait and shows the actor without
 * increase marks. Each Update method starts coUpdate, which refetches the actor's status from the
 * server, rewrites the panel, waits _barTime and then calls the bar callback before the main one.
 * Each StatusBar remembers the value it last showed, which is how a refresh can print the
 * increase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// トレーニング画面のアクター情報: 立ち絵、好感度、ステータス4項目と経験値のバー
/// </summary>
public class MUTrainingCharactorStatusWindow : MonoBehaviour
{
	[Serializable]
	public class StatusBar
	{
		[SerializeField] Text _value;
		[SerializeField] Text _up;
		[SerializeField] Slider _bar;

		int _shown;

		public void Set(int value, int exp, int nextExp, bool showUp)
		{
			// The increase is measured against the last shown value, e.g. 12 then 15 prints "+3";
			// no rise prints nothing.
			_up.text = showUp && value > _shown ? "+" + (value - _shown) : string.Empty;
			_shown = value;
			_value.text = value.ToString();
			// Fill is exp over nextExp, e.g. 30 of 120 fills a quarter; a nextExp of zero or less
			// shows a full bar.
			_bar.value = nextExp > 0 ? (float)exp / nextExp : 1f;
		}
	}

	[SerializeField] GameObject _portraitContainer;
	[SerializeField] Text _name;
	[SerializeField] Text _favor;
	[SerializeField] StatusBar _rhythm;
	[SerializeField] StatusBar _technique;
	[SerializeField] StatusBar _physical;
	[SerializeField] StatusBar _charisma;
	[SerializeField] float _barTime = 0.5f;

	MUActorData _actor;
	GameObject _portrait;

	public void SetInfo(MUActorData actor, GameObject portraitPrefab)
	{
		_actor = actor;
		if (_portrait != null)
		{
			Destroy(_portrait);
		}
		_portrait = Instantiate(portraitPrefab) as GameObject;
		// false keeps the prefab's local position, rotation and scale relative to the container.
		_portrait.transform.SetParent(_portraitContainer.transform, false);
		_name.text = MUChara.Infos.GetName(actor.actorId);
		UpdateStatus(false);
	}

	public void UpdateInfoStatusUpMultiple(MUTrainingJWData.TrainingExeResponceData.AllStatus allstatus, int count, Action completion, Action barCompletion)
	{
		StartCoroutine(coUpdate(true, completion, barCompletion));
	}

	public void UpdateInfoStatusUpSingle(MUTrainingJWData.TrainingExeResponceData.AllStatus allstatus, Action completion, Action barCompletion)
	{
		StartCoroutine(coUpdate(true, completion, barCompletion));
	}

	public void UpdateInfoBaranimationOnly(MUTrainingJWData.TrainingExeResponceData.AllStatus allstatus, Action completion)
	{
		// Refreshes without increase marks and without a bar callback.
		StartCoroutine(coUpdate(false, completion, null));
	}

	/// <summary>
	/// アクターの最新のステータスを読み直してから表示し、バーの時間だけ待つ
	/// </summary>
	IEnumerator coUpdate(bool showUp, Action completion, Action barCompletion)
	{
		bool loaded = false;
		MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Actor.Status((api, response) =>
		{
			var actors = PRITALIX.SafeValue.GetList(PRITALIX.SafeValue.AsDictionary(response.data), "actors");
			foreach (var actor in actors ?? new List<object>())
			{
				// Only the entry whose actorId equals the shown actor is read back into it; a
				// missing actors list counts as empty.
				if (PRITALIX.SafeValue.GetInt(PRITALIX.SafeValue.AsDictionary(actor), "actorId", 0) == (int)_actor.actorId)
				{
					_actor.ReadJsonObject(actor, null);
				}
			}
		}), () => loaded = true);
		// Waits frame by frame until the second callback has run; if it never runs, the panel is
		// never updated and neither callback fires.
		while (!loaded)
		{
			yield return null;
		}
		UpdateStatus(showUp);
		yield return new WaitForSeconds(_barTime);
		if (barCompletion != null)
		{
			barCompletion();
		}
		if (completion != null)
		{
			completion();
		}
	}

	void UpdateStatus(bool showUp)
	{
		_favor.text = _actor.favor.ToString();
		_rhythm.Set(_actor.rhythm, _actor.rhythmexp, _actor.rhythmnextexp, showUp);
		_technique.Set(_actor.technique, _actor.techniqueexp, _actor.techniquenextexp, showUp);
		_physical.Set(_actor.physical, _actor.physicalexp, _actor.physicalnextexp, showUp);
		_charisma.Set(_actor.charisma, _actor.charismaexp, _actor.charismanextexp, showUp);
	}
}
