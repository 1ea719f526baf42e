// シーンの識別子
public enum MUSceneID {
	/// <summary>
	/// Invalid is -1 so Splash gets 0; adding members in the middle shifts every later value.
	/// </summary>
	Invalid = -1,
	Splash,             // スプラッシュ
	SplashMovie,
	Title,              // タイトル
	Home,               // ホーム
	CastSetting,        // キャスト設定・着せ替え
	Story,              // ストーリー
	CreateCostume,      // コスチューム作成
	Shop,               // ショップ
	ActChange,	        // ギミックの決定
	ActionPart,		    // アクションパート(本プレイ)
	EditCostume,        // コスチューム調整
	DebugADVPart,       // ADVPARTデバッグ用
	AdventurePart,	    // キャラボいじり場面
	CharacterStory,		// キャラストーリー
	CharacterStatus,    // キャラステータス
	Training,           // ユニット強化
	Friend,             // フレンド
	MakeCostume,        // コスチューム作成
	MusicPurchase,      // ミュージック購入
	ListenMusic,		// ミュージック試聴
	CostumeReinforce,	// コスチューム強化
	Ranking,            // TAランキング
	Mission,			// ミッション
	Profile,            // プロフィール変更
	Inventory,          // 所持アイテム
	Config,             // コンフィグ
	ConfigRhythmTiming, // リズムタイミング修正
	LoginBonus,			// ログインボーナス
	BatchDownload,		// アセットの一括ダウンロード
	StoryTop,			// バージョンアップ版ストーリー選択
	StoryEventTop,		// バージョンアップ版イベント選択
	StoryRegular,		// ストーリー通常ステージ
	StoryRehearsal,		// ストーリー練習ステージ
	StoryEvent,			// イベントステージ
	Trade,				// 交換所
	WaitingRoom,		// 時限クエスト待機所
	StoryEventRanking,	// ランキング画面
	StoryEventTrade,	// 狭間の幻札交換
}
