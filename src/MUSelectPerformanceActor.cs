/*
 * Positions and shows the 3D cast of the performance selection screens: a performer, up to three
 * singers and a separate reward actor, all seen through one camera. Start records the performer's
 * layer and builds fixed layouts of camera, performer and singer positions, so SetShowActorMode
 * must not run before Start. SetShowActorMode first hides every actor, then applies one layout
 * through UpdateStatus and shows only the actors that mode needs, setting their motions. The
 * appearance setters change costumes on the performer, the singers or the reward actor, then
 * request override motions for the new character. Those motions are applied to the actor when the
 * asynchronous callback fires.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 演者表示クラス
/// </summary>
public class MUSelectPerformanceActor : MUBaseCanvas
{
	/// <summary>
	/// 演者
	/// </summary>
	[SerializeField] private MUSelectPerformanceActorController _performer;
	/// <summary>
	/// シンガー１番目
	/// </summary>
	[SerializeField]  private MUSelectPerformanceActorController _singer1;
	/// <summary>
	/// シンガー２番目
	/// </summary>
	[SerializeField] private MUSelectPerformanceActorController _singer2;
	/// <summary>
	/// シンガー３番目
	/// </summary>
	[SerializeField] private MUSelectPerformanceActorController _singer3;
	/// <summary>
	/// 演出表示用シンガー
	/// </summary>
	[SerializeField] private MUSelectPerformanceActorController _showEventRewardOnly;
	/// <summary>
	/// カメラ
	/// </summary>
	[SerializeField] private Camera _camera;

	/// <summary>
	/// 必要なアクター全体
	/// </summary>
	private List<MUSelectPerformanceActorController> _actorList;
	/// <summary>
	/// シンガー全体
	/// </summary>
	private List<MUSelectPerformanceActorController> _singerList;
	/// <summary>
	/// 公演選択用演者コントローラー
	/// </summary>
	private ShowActorInfo _selectCastActorInfo;
	/// <summary>
	/// シンガー１人の公演スタート用情報
	/// </summary>
	private ShowActorInfo _showStartOneSingerActorInfo;
	/// <summary>
	/// シンガー２人の公演スタート用情報
	/// </summary>
	private ShowActorInfo _showStartTwoSingerActorInfo;
	/// <summary>
	/// シンガー３人の公演スタート用情報
	/// </summary>
	private ShowActorInfo _showStartThreeSingerActorInfo;
	/// <summary>
	/// 報酬表示用情報
	/// </summary>
	private ShowActorInfo _showEventRewardOnlyActorInfo;
	/// <summary>
	/// リハーサル表示用情報
	/// </summary>
	private ShowActorInfo _showRehersalActorInfo;
	/// <summary>
	/// デフォルトのレイヤー
	/// </summary>
	private int _defaultLayer;

	/// <summary>
	/// 公演演出に使う情報クラス
	/// </summary>
	private class ShowActorInfo
	{
		/// <summary>
		/// カメラのポジション
		/// </summary>
		private Vector3 _cameraPos;
		/// <summary>
		/// 演者（センター）のポジション
		/// </summary>
		private Vector3 _performerPos;
		/// <summary>
		/// シンガーのポジション
		/// </summary>
		private List<Vector3> _singerPosList;

		/// <summary>
		/// コンストラクト
		/// </summary>
		/// <param name="cameraPos">カメラのポジション</param>
		/// <param name="performerPos">演者（センター）のポジション</param>
		/// <param name="singerPosList">シンガーのポジション</param>
		public ShowActorInfo(Vector3 cameraPos, Vector3 performerPos, List<Vector3> singerPosList)
		{
			_cameraPos = cameraPos;
			_performerPos = performerPos;
			_singerPosList = singerPosList;
		}

		/// <summary>
		/// カメラポジションのゲッター
		/// </summary>
		public Vector3 cameraPos
		{
			get { return _cameraPos; }
		}

		/// <summary>
		/// 演者（センター）ポジションのゲッター
		/// </summary>
		public Vector3 performarPos
		{
			get { return _performerPos; }
		}

		/// <summary>
		/// シンガーポジションリストのゲッター
		/// </summary>
		public List<Vector3> singerPosList
		{
			get { return _singerPosList; }
		}
	}

	/// <summary>
	/// 公演演出時の画面表示によってポジションを変えるので、Enumを列挙して画面の分岐に使う
	/// </summary>
	public enum ShowMode
	{
		/// <summary>
		/// 公演選択
		/// </summary>
		SELECT_CAST,
		/// <summary>
		/// スコアイベント公演選択
		/// </summary>
		SELECT_CAST_EVENT_2D,
		/// <summary>
		/// 公演選択3人ver
		/// </summary>
		SELECT_CAST_THREE,
		/// <summary>
		/// 公演開始
		/// </summary>
		SHOW_START,
		/// <summary>
		/// スコアイベント公演開始
		/// </summary>
		SHOW_START_EVENT_2D,
		/// <summary>
		/// イベント報酬表示
		/// </summary>
		SHOW_EVENT_REWARD,
		/// <summary>
		/// リハーサル表示
		/// </summary>
		SHOW_REHEARSAL,
		/// <summary>
		/// 公演演出一切非表示
		/// </summary>
		NONE,
		/// <summary>
		/// 要素数
		/// </summary>
		Length
	};

	/// <summary>
	/// 画面表示の初期化
	/// </summary>
	public void Init()
	{

	}

	/// <summary>
	/// 起動時の設定初期化
	/// </summary>
	private void Start()
	{
		// The user's favourite appearances set the performer's look, and entry 0 picks the
		// character whose override motions are loaded. GetMotions reports back through the
		// callback, so the motions are applied some time after Start returns.
		MUActorAppearances actorAppearance = MUGameManager.instance.ownUserData.favoriteActorAppearances;
		// 演者のモーション情報を取得して、モーションを差し替える⇒静止画にされた際に、別のキャストになるのをふせぐため,favoriteの各アダプタのメインを渡す
		_performer.SetAppearances(actorAppearance);
		MUActorAppearance performerAppearance = actorAppearance[0];
		MUActor.GetMotions(performerAppearance.chara, (result)=>{
			_performer.GetActor().actor.SetOverrideMotions(result);
		});
		// This layer is captured only once. SetActorActive shows actors on this layer and hides
		// them on this value minus one, so changing the performer's layer in the scene changes
		// both.
		_defaultLayer = _performer.gameObject.layer;

		// リストにキャラクター情報を入れて、コントロールしやすくする
		_actorList = new List<MUSelectPerformanceActorController>()
		{
			_performer,
			_singer1,
			_singer2,
			_singer3,
			_showEventRewardOnly
		};

		// The order of this list matches the layout spots: UpdateStatus moves _singerList[i] to
		// singerPosList[i].
		_singerList = new List<MUSelectPerformanceActorController>()
		{
			_singer1,
			_singer2,
			_singer3
		};

		// 公演選択用のカメラ情報作成
		List<Vector3> position = new List<Vector3>()
		{
			Vector3.left * 1.9f
		};
		// In the select layout the camera sits at (0, 1.8, -6), the performer 1.9 units to the
		// right and one singer 1.9 units to the left, mirrored about the centre.
		_selectCastActorInfo = new ShowActorInfo(new Vector3(0f, 1.8f, -6f), Vector3.right * 1.9f, position);

		// 公演開始演出用のカメラ情報作成
		position = new List<Vector3>()
		{
			new Vector3(-1f, 0f, -5f)
		};
		// In the one-singer start layout the camera pulls back to (0, 1.5, -10), with the
		// performer at (-2, 0, -6) and the singer at (-1, 0, -5).
		_showStartOneSingerActorInfo = new ShowActorInfo(new Vector3(0f, 1.5f, -10f), new Vector3(-2f, 0f, -6f), position);

		// 公演開始演出用のカメラ情報作成
		position = new List<Vector3>()
		{
			new Vector3(-1f, 0f, 0.5f),
			new Vector3(-3f, 0f, 1.3f)
		};
		_showStartTwoSingerActorInfo = new ShowActorInfo(new Vector3(0f, 2f, -7f), new Vector3(2.3f, 0f, 0f), position);

		// 公演開始演出用のカメラ情報作成
		position = new List<Vector3>()
		{
			new Vector3(-1.5f, 0f, -0.5f),
			new Vector3(0f, 0f, 1.3f),
			new Vector3(-3.5f, 0f, 1.3f)
		};
		// This layout shares its camera (0, 2, -7) and performer spot (2.3, 0, 0) with the
		// two-singer layout. The first singer stands at (-1.5, 0, -0.5) and the other two line up
		// behind at z 1.3. SELECT_CAST_THREE uses this layout.
		_showStartThreeSingerActorInfo = new ShowActorInfo(new Vector3(0f, 2f, -7f), new Vector3(2.3f, 0f, 0f), position);

		// イベント報酬表示用演出
		_showEventRewardOnlyActorInfo = new ShowActorInfo(new Vector3(0f, 1.5f, -10f), Vector3.zero, new List<Vector3>()
		{
			Vector3.zero
		});

		// リハーサル演出用
		_showRehersalActorInfo = new ShowActorInfo(new Vector3(0f, 1.8f, -6f), Vector3.zero, new List<Vector3>()
		{
			Vector3.right * 100f
		});
	}

	/// <summary>
	/// 演出のモーション設定
	/// </summary>
	/// <param name="actor">制御対象の演者</param>
	/// <param name="id">モーションID</param>
	private void SetMotion(List<MUSelectPerformanceActorController> actor, MUActor.MotionID id)
	{
		// The same motion goes to every controller in the list, hidden ones included.
		// SetShowActorMode passes _actorList here, so actors that stay hidden still get Idle.
		foreach(MUSelectPerformanceActorController ac in actor)
		{
			ac.SetActorMotion(id);
		}
	}

	/// <summary>
	/// 演技モードによって表示するアクターを変更する
	/// </summary>
	/// <param name="actor">変更対象</param>
	/// <param name="isActive">表示するかどうか</param>
	/// <param name="isPedestal">ペデスタルを表示するかどうか</param>
	private void SetActorActive(List<MUSelectPerformanceActorController> actor, bool isActive, bool isPedestal)
	{
		// trueなら表示させる
		int layer = isActive ? _defaultLayer : _defaultLayer - 1;
		// Visibility is set by layer, not by deactivating GameObjects. For example, a default
		// layer of 9 puts shown actors on 9 and hidden ones on 8. The pedestal flag is applied to
		// each listed actor.
		foreach (MUSelectPerformanceActorController ac in actor)
		{
			ac.SetActorActive(layer);
			ac.SetPedestalActive(isPedestal);
		}
	}

	/// <summary>
	/// 公演演出の表示
	/// </summary>
	/// <param name="mode">モード</param>
	public void SetShowActorMode(ShowMode mode)
	{
		//一旦全員を非表示にしておく
		SetActorActive(_actorList, false, false);

		// 引数のモードによって場合分け
		switch (mode)
		{
			// フィーバーの時の公演選択モード
			case ShowMode.SELECT_CAST_THREE:
				// ステータスの更新
				UpdateStatus(_showStartThreeSingerActorInfo);

				// 管理している演者を全て表示し、レイヤーを参照するように変更してペデスタルを表示する
				SetActorActive(new List<MUSelectPerformanceActorController>() { _performer, _singer1, _singer2, _singer3 }, true, true);
				// 待機モーション
				SetMotion(_actorList, MUActor.MotionID.Idle);

				// All three singer spots are filled, and the performer and all three singers get
				// pedestals. The reward actor stays hidden from the reset at the top.
				break;
			// 公演選択モード
			case ShowMode.SELECT_CAST:
				// ステータスの更新
				UpdateStatus(_selectCastActorInfo);

				// 管理している演者を全て表示し、レイヤーを参照するように変更してペデスタルを表示する
				SetActorActive(new List<MUSelectPerformanceActorController>() { _performer, _singer1 }, true, true);
				// 待機モーション
				SetMotion(_actorList, MUActor.MotionID.Idle);

				// The select layout has one singer spot, so only _singer1 is moved. _singer2 and
				// _singer3 keep their earlier positions on the hidden layer.
				break;
			// イベント公演選択モード
			case ShowMode.SELECT_CAST_EVENT_2D:
				// ステータスの更新
				UpdateStatus(_selectCastActorInfo);

				// 管理している演者（演者だけ）を表示し、レイヤーを参照するように変更する
				_performer.SetUnitActive(_defaultLayer, true);
				// 待機モーション
				SetMotion(_actorList, MUActor.MotionID.Idle);

				// This mode reuses the select layout but shows the performer alone through
				// SetUnitActive, with its pedestal. The singers stay hidden.
				break;
			// 公演開始
			case ShowMode.SHOW_START:
				// ステータスの更新
				UpdateStatus(_showStartOneSingerActorInfo);

				// 表示するように変更し、ペデスタルは非表示にする
				SetActorActive(new List<MUSelectPerformanceActorController>() { _performer, _singer1 }, true, false);
				// 公演モーション
				_performer.SetActorMotion(MUActor.MotionID.ThrowingKiss);
				// 公演モーション
				_singer1.SetActorMotion(MUActor.MotionID.WaveHands);

				// Unlike the select modes, only the two visible actors get new motions. The others
				// keep the motion they already had.
				break;
			// イベント公演開始
			case ShowMode.SHOW_START_EVENT_2D:
				// ステータスの更新
				UpdateStatus(_showStartOneSingerActorInfo);

				// 管理している演者（演者だけ）を表示し、レイヤーを参照するように変更する
				_performer.SetUnitActive(_defaultLayer, false);
				// 公演モーション
				_performer.SetActorMotion(MUActor.MotionID.ThrowingKiss);

				// Only the performer is shown, without a pedestal. _singer1 is moved by the layout
				// but stays hidden.
				break;
			// イベント報酬（表示だけ）
			case ShowMode.SHOW_EVENT_REWARD:
				// ステータスの更新
				UpdateStatus(_showEventRewardOnlyActorInfo);

				// 管理している演者（演者だけ）を表示し、レイヤーを参照するように変更する
				_showEventRewardOnly.SetUnitActive(_defaultLayer, false);

				// UpdateStatus moves the performer and _singer1 to the origin, but
				// _showEventRewardOnly belongs to no layout. It keeps its scene position and is
				// the only actor shown.
				break;

			// リハ（表示だけ）
			case ShowMode.SHOW_REHEARSAL:
				// ステータスの更新
				UpdateStatus(_showRehersalActorInfo);

				// 表示するように変更し、ペデスタルを表示する
				SetActorActive(new List<MUSelectPerformanceActorController>() { _performer, _singer1 }, true, true);
				// 待機モーション
				SetMotion(_actorList, MUActor.MotionID.Idle);

				// The rehearsal layout puts the performer at the origin and _singer1 at (100, 0,
				// 0). Both go on the visible layer with pedestals.
				break;
			// 公演演出一切非表示
			case ShowMode.NONE:
				// カメラを使っているのは演出系だけなので、それだけ切る
				_camera.gameObject.SetActive(false);
				// 全て待機モーションにしておく
				SetMotion(_actorList, MUActor.MotionID.Idle);
				// UpdateStatus is not called here, so the camera stays off and no positions
				// change. A Length value matches no case and only performs the reset at the top.
				break;
		}
	}

	/// <summary>
	/// ステータスの更新
	/// </summary>
	/// <param name="info">更新対象</param>
	private void UpdateStatus(ShowActorInfo info)
	{
		// カメラを表示する
		_camera.gameObject.SetActive(true);

		// カメラのポジションを更新する
		_camera.transform.localPosition = info.cameraPos;

		//演者のポジションを更新する
		_performer.transform.localPosition = info.performarPos;

		// singerListをシンガーの位置の数だけ繰り返す
		for (int i = 0; i < info.singerPosList.Count; i++)
		{
			// The loop runs over the layout's spot count, not the singer count. Layouts with fewer
			// spots leave the later singers where they are, and each layout may hold at most three
			// spots, the size of _singerList.
			_singerList[i].transform.localPosition = info.singerPosList[i];
		}
	}

	/// <summary>
	/// 演者のcharaIDを取得
	/// </summary>
	/// <returns>演者のcharaID</returns>
	public int GetPerformerId()
	{
		return _performer.GetId();
	}

	/// <summary>
	/// 演者の外見データを取得
	/// </summary>
	/// <returns>演者の外見データ</returns>
	public MUActorAppearance GetPerformerApparance()
	{
		return _performer.GetAppearance();
	}

	/// <summary>
	/// シンガーのcharaIDを取得
	/// </summary>
	/// <returns>シンガーのcharaID</returns>
	public int GetSingerId()
	{
		// Singer queries read _singer1 only. Values set on the second and third singers through
		// SetEvent3Singer are not reported here.
		return _singer1.GetId();
	}

	/// <summary>
	/// シンガーの外見データのListを取得する
	/// </summary>
	/// <returns>シンガーの外見データのList</returns>
	public MUActorAppearances GetSingerAppearances()
	{
		// This returns the whole appearance set of _singer1's actor, while GetSingerId reads only
		// the chara of its primary appearance.
		return _singer1.GetActor().appearances;
	}

	/// <summary>
	/// シンガーの見た目を引数のIDに変更する
	/// </summary>
	/// <param name="id">変更されるシンガーのID</param>
	public void SetSingerAppearance(int id)
	{
		// An ID with no actor data leaves the singer unchanged. For a known ID the costumes come
		// from the user's own costume data, and the motions for that character arrive later
		// through the callback.
		MUActorData data = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)id);
		if (data != null)
		{
			_singer1.SetAppearances(data.GetActorAppearances(MUGameManager.instance.ownUserData.costumes));
			// 差し替えのモーション情報を取得する
			MUActor.GetMotions(id, (result) =>
			{
				_singer1.GetActor().actor.SetOverrideMotions(result);
			});
		}
	}
	
	/// <summary>
	/// シンガーの見た目を引数のデータに変更する
	/// </summary>
	/// <param name="appearance">変更されるシンガーのデータ</param>
	public void SetSingerAppearance(MUActorAppearance appearance)
	{
		// Only the primary appearance is set, and no override motions are loaded for the new
		// character.
		_singer1.SetAppearance(appearance);
	}
	
	/// <summary>
	/// シンガーの見た目を引数のデータの衣装に変更する
	/// </summary>
	/// <param name="singerData">変更されるシンガーのデータ</param>
	public void SetSingerAppearance(MUSelectPerformanceJWData.PlaySingerList singerData)
	{
		// A single costume ID gives one appearance that carries its character. Otherwise the first
		// two IDs are read as the detacher and main costumes, further IDs are ignored, and the
		// list must hold at least two entries.
		if(singerData.costumes.Count == 1)
		{
			MUCostumeMasterData appearanceMasterData = MUCostumeMasterData.cache.AtId(singerData.costumes[0]);
			// A costume missing from the master cache leaves the singer unchanged.
			if (appearanceMasterData == null) return;
			MUActorAppearance.Elements appearance = new MUActorAppearance.Elements(appearanceMasterData.appearanceId);
			appearance.chara = appearanceMasterData.actorId;

			_singer1.SetAppearance(appearance);
		}
		else
		{
			MUActorAppearance.Elements appearanceDetacher;
			MUActorAppearance.Elements appearanceMain;
			MUActorAppearances appearancesList = new MUActorAppearances();
			MUCostumeMasterData appearanceMasterDataDetacher = MUCostumeMasterData.cache.AtId(singerData.costumes[0]);
			MUCostumeMasterData appearanceMasterDataMain = MUCostumeMasterData.cache.AtId(singerData.costumes[1]);
			if (appearanceMasterDataDetacher == null || appearanceMasterDataMain == null) return;
			appearanceDetacher = new MUActorAppearance.Elements(appearanceMasterDataDetacher.appearanceId);
			appearanceMain = new MUActorAppearance.Elements(appearanceMasterDataMain.appearanceId);
			
			appearanceDetacher.chara = appearanceMasterDataDetacher.actorId;
			// Only the detacher element is given a character here; the main element's chara is not
			// assigned.
			appearancesList[0] = appearanceDetacher;
			appearancesList[1] = appearanceMain;

			// Unlike the List<int> overload, this one loads no override motions.
			_singer1.SetAppearances(appearancesList);
		}
	}

	/// <summary>
	/// 対象の見た目を引数の衣装IDに変更する
	/// </summary>
	/// <param name="costumeId">衣装IDのリスト</param>
	/// <param name="actor">変更対象</param>
	public void SetSingerAppearance(List<int> costumeId, MUSelectPerformanceActorController actor)
	{
		// Both failure paths return before the motion request. GetMotions therefore always gets
		// the character of the costume just applied.
		int actorId = 0;
		if(costumeId.Count == 1)
		{
			MUCostumeMasterData appearanceMasterData = MUCostumeMasterData.cache.AtId(costumeId[0]);
			if (appearanceMasterData == null) return;
			MUActorAppearance.Elements appearance = new MUActorAppearance.Elements(appearanceMasterData.appearanceId);
			appearance.chara = appearanceMasterData.actorId;
			actorId = appearanceMasterData.actorId;
			actor.SetAppearance(appearance);
		}
		else
		{
			MUActorAppearance.Elements appearanceDetacher;
			MUActorAppearance.Elements appearanceMain;
			MUActorAppearances appearancesList = new MUActorAppearances();
			MUCostumeMasterData appearanceMasterDataDetacher = MUCostumeMasterData.cache.AtId(costumeId[0]);
			MUCostumeMasterData appearanceMasterDataMain = MUCostumeMasterData.cache.AtId(costumeId[1]);
			// If either costume is missing, nothing is applied and no motions are requested.
			if (appearanceMasterDataDetacher == null || appearanceMasterDataMain == null) return;
			appearanceDetacher = new MUActorAppearance.Elements(appearanceMasterDataDetacher.appearanceId);
			appearanceMain = new MUActorAppearance.Elements(appearanceMasterDataMain.appearanceId);
			
			appearanceDetacher.chara = appearanceMasterDataDetacher.actorId;
			actorId = appearanceMasterDataDetacher.actorId;
			appearancesList[0] = appearanceDetacher;
			appearancesList[1] = appearanceMain;

			actor.SetAppearances(appearancesList);
		}

		// 差し替えのモーション情報を取得する
		MUActor.GetMotions(actorId, (result) =>
		{
			// This runs when the motions arrive and targets the controller that was passed in. Any
			// singer or the reward actor can be updated through this path.
			actor.GetActor().actor.SetOverrideMotions(result);
		});
	}

	/// <summary>
	/// シンガーの外見をパーティー編成に登録されている三人の衣装に合わせて変更する
	/// </summary>
	/// <param name="costumes">編成中の3人の衣装IDのList</param>
	public void SetEvent3Singer(List<int> costumes)
	{
		// Each ID is wrapped in a one-element list, so every singer gets a single appearance plus
		// motions. IDs go to _singer1, _singer2 and _singer3 in order, so at most three may be
		// given. For example, {10, 20} changes the first two singers and leaves _singer3 as it
		// was.
		int count = 0;
		foreach (int id in costumes)
		{
			List<int> costumeIdList = new List<int>();
			costumeIdList.Add(id);
			SetSingerAppearance(costumeIdList, _singerList[count++]);
		}
	}

	/// <summary>
	/// ユーザーのお気に入りの演者の見た目を演者にセットする
	/// 演者がシンガーと被っていた場合に、もう一人のキャラクターと被らないのが選ばれれば、衣装変更ヒントと被るので、
	/// その事を避けるために一度お気の入り演者に被らないキャラクターを選別し、その中から演者になるキャラクターをランダムで選ぶ
	/// </summary>
	public void SetPerformerAppearance()
	{
		MUActorData actorData = null;
		MUActorAppearance ms = MUGameManager.instance.ownUserData.favoriteActorAppearance;
		int id = ms.chara;
		MUActorAppearance pms = MUGameManager.instance.ownUserData.favoriteActorAppearance;
		// The favourites are reapplied only when the performer's character differs from the
		// favourite. Otherwise the current look is kept, and id stays the favourite's character.
		if (pms.chara != _performer.GetAppearance().chara)
		{
			_performer.SetAppearances(MUGameManager.instance.ownUserData.favoriteActorAppearances);
			actorData = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)_performer.GetId());
			id = _performer.GetId();
		}

		// Only _singer1 is checked for a clash here. For example, if the performer and the singer
		// are both 3, the candidates are {1, 2, 4, 5, 6, 7, 8}. The integer Random.Range excludes
		// its upper bound, so the index runs from 0 to 6. A singer ID outside 1 to 8 removes
		// nothing.
		if (_performer.GetId() == _singer1.GetId())
		{
			List<int> id1 = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8 };
			id1.Remove(_singer1.GetId());
			int afterId = id1[UnityEngine.Random.Range(0, id1.Count)];
			actorData = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)afterId);
			id = afterId;
			// The replacement is dressed in the user's own costumes for that character. The actor
			// data is dereferenced, so it must exist for the chosen ID.
			_performer.SetAppearances(actorData.GetActorAppearances(MUGameManager.instance.ownUserData.costumes));
		}
		// id holds the character that was applied last, so the loaded motions match the final
		// look.
		MUActor.GetMotions(id, (result) =>
		{
			_performer.GetActor().actor.SetOverrideMotions(result);
		});
	}

	/// <summary>
	/// 演者をシンガーとかぶらずにランダムで選択する
	/// </summary>
	/// <param name="useId">演者IDの入ったリスト</param>
	public void SetPerformerAppearance(List<int> useId)
	{
		MUActorData actorData = null;
		int id = MUGameManager.instance.ownUserData.favoriteActorAppearance.chara;
		Debug.Log(useId.Count);
		// The performer's current character replaces the favourite read above. Motions are
		// reloaded for it when there is no clash.
		id = _performer.GetActor().appearance.chara;
		// This check covers all three singers. The random pick from useId is not compared against
		// the singers again, so the caller must pass IDs that already avoid them. useId must also
		// be non-empty whenever a clash occurs.
		if (isExitId(_performer.GetId(), _singerList))
		{
			int afterId = useId[UnityEngine.Random.Range(0, useId.Count)];
			actorData = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)afterId);
			id = afterId;
			_performer.SetAppearances(actorData.GetActorAppearances(MUGameManager.instance.ownUserData.costumes));
		}
		MUActor.GetMotions(id, (result) =>
		{
			_performer.GetActor().actor.SetOverrideMotions(result);
		});
	}

	/// <summary>
	/// 該当するIDがListに含まれているかどうかをboolで返す
	/// </summary>
	/// <param name="id">検索されるID</param>
	/// <param name="ids">検索するList</param>
	/// <returns>含まれているかどうか</returns>
	private bool isExitId(int id, List<int> ids)
	{
		foreach (int m in ids)
		{
			if (id == m) return true;
		}
		return false;
	}

	/// <summary>
	/// 該当するIDがListに含まれているかどうかをboolで返す
	/// </summary>
	/// <param name="id">検索されるID</param>
	/// <param name="singerList">検索するList</param>
	/// <returns>含まれているかどうか</returns>
	private bool isExitId(int id, List<MUSelectPerformanceActorController> singerList)
	{
		foreach (MUSelectPerformanceActorController m in singerList)
		{
			// Each controller is compared by the chara of its primary appearance, the same value
			// GetId returns.
			if (id == m.GetId()) return true;
		}
		return false;
	}

	/// <summary>
	/// 演者の見た目を、引数で貰った見た目に変更する
	/// </summary>
	/// <param name="appearance">変更対象</param>
	public void SetPerformerAppearance(MUActorAppearance appearance)
	{
		// Only appearance.chara is used. The performer gets the user's own costume set for that
		// character, not the costumes carried by the argument.
		MUActorData actorData = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)appearance.chara);
		_performer.SetAppearances(actorData.GetActorAppearances(MUGameManager.instance.ownUserData.costumes));
		// 差し替えのモーション情報を取得する
		MUActor.GetMotions(appearance.chara, (result) =>
		{
			_performer.GetActor().actor.SetOverrideMotions(result);
		});
	}

	/// <summary>
	/// 演者のアピアランスを上書きする
	/// </summary>
	/// <param name="appearances">変更されるアピアランス</param>
	public void SetPerformerAppearances(MUActorAppearances appearances)
	{
		// The appearances are written straight onto the actor and no motions are loaded, unlike
		// the other performer setters.
		_performer.GetActor().appearances = appearances;
	}

	/// <summary>
	/// フィーバーで引ける
	/// 報酬を獲得した際に表示されるシンガー演者に衣装IDをセットしていく
	/// </summary>
	/// <param name="costumes">衣装IDのリスト</param>
	public void SetRewardActorAppearances(List<int> costumes)
	{
		// The reward actor goes through the same costume and motion path as the singers. It is
		// shown only in SHOW_EVENT_REWARD mode.
		SetSingerAppearance(costumes, _showEventRewardOnly);
	}
	
}
