/*
 * Callers first add both actors' load requests to their resource list. PlayTrainingAnimation then
 * shows the coach only for special training, and after _playTime seconds it notifies the parent
 * hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// トレーニングの3D演出: 生徒 (選んだアクター) とスペシャルトレーニングのコーチ。終わるとシーンの OnFinishDialog を呼ぶ
/// </summary>
public class TrainingAnimator : MonoBehaviour
{
	[SerializeField] MUActorController _student;
	[SerializeField] MUActorController _coach;
	[SerializeField] float _playTime = 3f;

	public void AddStudenetActorResourcesRequests(List<UUResources.IRequest> requests)
	{
		requests.Add(_student.GetLoadRequests());
	}

	public void SetStudentAppearances(MUActorAppearances appearances)
	{
		_student.appearances = appearances;
	}

	/// <summary>
	/// コーチは初期衣装で読み込む
	/// </summary>
	public void AddCoachActorResourcesRequests(List<UUResources.IRequest> requests, int coachId)
	{
		// The appearance is assigned before GetLoadRequests, so the request is built for coachId's
		// default tops, worn as separate tops and bottoms.
		var appearance = new MUActorAppearance.Elements(MUCostumeSettingDefaultCostume.GetTops(coachId));
		appearance.costumeSeparate = MUActorAppearance.SeparateType.TopsAndBottoms;
		_coach.appearance = appearance;
		requests.Add(_coach.GetLoadRequests());
	}

	public void PlayTrainingAnimation(MUTrainingJWData.MUTrainingTrainingListItemViewInfo info)
	{
		_coach.gameObject.SetActive(info.detaildata.isspecialtraining);
		// A coroutine stops when this GameObject is deactivated, and then OnFinishDialog is never
		// sent.
		StartCoroutine(coPlay());
	}

	IEnumerator coPlay()
	{
		yield return new WaitForSeconds(_playTime);
		// SendMessageUpwards searches this object and its parents, so the scene's handler must be
		// an ancestor.
		SendMessageUpwards("OnFinishDialog");
	}
}
