using UnityEngine;
using Weltavan;

/// <summary>
/// アクターを管理するクラス
/// </summary>
public class MUSelectPerformanceActorController : MonoBehaviour
{
	/// <summary>
	/// 表示させるアクター
	/// </summary>
	[SerializeField] private MUActorController _actor;
	[SerializeField] private GameObject _pedestal;

	/// <summary>
	/// ペデスタルのアクティブ設定
	/// </summary>
	/// <param name="isActive">設定</param>
	public void SetPedestalActive(bool isActive)
	{
		_pedestal.SetActive(isActive);
	}

	/// <summary>
	/// アクターをアクティブにする
	/// </summary>
	/// <param name="layer">設定するレイヤー</param>
	public void SetActorActive(int layer)
	{
		// Visibility is controlled by layer on the whole hierarchy; the object stays active.
		_actor.gameObject.SetLayerToAll(layer);
	}

	/// <summary>
	/// アクターのモーションを引数の指定したモーションIDのモーションに変更する
	/// </summary>
	/// <param name="id">モーションID</param>
	public void SetActorMotion(MUActor.MotionID id)
	{
		_actor.motion = id;
	}

	/// <summary>
	/// ユニットのアクティブを管理するメソッド
	/// </summary>
	/// <param name="layer">設定するレイヤー</param>
	/// <param name="isPedsestal">ペデスタルを表示するかどうか</param>
	public void SetUnitActive(int layer,bool isPedsestal)
	{
		_actor.gameObject.SetLayerToAll(layer);
		_pedestal.SetActive(isPedsestal);
	}

	/// <summary>
	/// アクターの見た目を引数のキャラクターIDに変更する
	/// </summary>
	/// <param name="id">変更対象</param>
	public MUActorAppearance.Elements SetAppearance(int id)
	{
		MUActorAppearance.Elements appearance = new MUActorAppearance.Elements();
		appearance.chara = id;
		// The character id is reused as the costume id, with color, group and separate fixed to 1.
		appearance.costume = id;
		appearance.costumeColor = 1;
		appearance.costumeGroup = 1;
		appearance.costumeSeparate = 1;
		_actor.appearance = appearance;
		return appearance;
	}

	/// <summary>
	/// アクターの見た目を引数のデータに変更する
	/// </summary>
	/// <param name="appearance">変更対象</param>
	public void SetAppearance(MUActorAppearance appearance)
	{
		_actor.appearance = appearance;
	}

	/// <summary>
	/// アクターのアピアランスを引数のものに差し替える
	/// </summary>
	/// <param name="appearances">差し替え対象</param>
	public void SetAppearances(MUActorAppearances appearances)
	{
		_actor.appearances = appearances;
	}

	/// <summary>
	/// アクターのIDを取得する
	/// </summary>
	public int GetId()
	{
		// Reads chara from the current appearance, so the id changes as soon as a new appearance
		// is assigned.
		return _actor.appearance.chara;
	}

	/// <summary>
	/// アクターのアピアランスデータを取得する
	/// </summary>
	public MUActorAppearance GetAppearance()
	{
		return _actor.appearance;
	}

	/// <summary>
	/// アクターのゲッター
	/// </summary>
	public MUActorController GetActor()
	{
		return _actor;
	}
}
