/// <summary>
/// トレーニング画面のダイアログ
/// </summary>
public static class MUTrainingDialog
{
	/// <summary>
	/// Level labels indexed by effectfintype after clamping to 0..3: beginner, intermediate and
	/// advanced, with index 0 giving no label.
	/// </summary>
	static readonly string[] s_levels = { "", "初級", "中級", "上級" };

	static string StatusName(string effecttype)
	{
		switch (effecttype)
		{
		case "rhythm": return "リズム";
		case "technique": return "テクニック";
		case "physical": return "フィジカル";
		case "charisma": return "カリスマ";
		// Any effect type other than the four status keys, including an empty one, is shown as all
		// statuses.
		default: return "全ステータス";
		}
	}

	static string TrainingText(MUTrainingJWData.MUTrainingTrainingListItemViewInfo info)
	{
		var d = info.detaildata;
		// Needs a row with detaildata, that is a training row rather than a group row. An
		// effectfintype of 5 clamps to 3 and -1 to 0, so the lookup stays inside the array.
		return info.data.trainingGroupName + " " + s_levels[UnityEngine.Mathf.Clamp(d.effectfintype, 0, 3)] + "\n必要エンヌ " + d.useMoney + "  残り回数 " + info.data.trainingMaxCount;
	}

	public static void ShowTrainingNoticeDialog(MUTrainingJWData.MUTrainingTrainingListItemViewInfo info, string title, string charaName, string okText, string cancelText, System.Action okAction, System.Action cancelAction, System.Action completion)
	{
		// A null cancel action becomes an empty one, so MUDialogs.Show always gets a cancel
		// callback here; ShowTrainingFinishDialog passes its cancel action through unchanged.
		MUDialogs.Show(title, charaName + "がトレーニングを行います\n" + TrainingText(info), okAction, okText, cancelAction ?? (() => { }), cancelText, completion);
	}

	public static void ShowSpecialTrainingNoticeDialog(MUTrainingJWData.MUTrainingTrainingListItemViewInfo info, string title, string charaName, string okText, string cancelText, System.Action okAction, System.Action cancelAction, System.Action completion)
	{
		string coach;
		// A coach ID not in the table leaves coach null, and the name then comes from
		// MUChara.Infos.
		PRIVITRACharacterID.characterID.TryGetValue(info.detaildata.coachid, out coach);
		MUDialogs.Show(title, charaName + "が" + (coach ?? MUChara.Infos.GetName(info.detaildata.coachid)) + "のスペシャルトレーニングを行います\n" + TrainingText(info), okAction, okText, cancelAction ?? (() => { }), cancelText, completion);
	}

	public static void ShowTrainingFinishDialog(MUTrainingJWData.TrainingExeResponceData exe, MUTrainingJWData.TrainingDetailData detail, MUActorData actor, string title, string okText, string cancelText, System.Action okAction, System.Action cancelAction, System.Action completion)
	{
		// When isStatusUp is false, the dialog names neither the actor nor the money.
		string message = exe.allstatus.isStatusUp
			? MUChara.Infos.GetName((int)actor.actorId) + "のトレーニングが終わりました\n" + StatusName(detail.effecttype) + "が上がります\n所持エンヌ " + exe.allstatus.money
			: "ステータスは上がりませんでした";
		MUDialogs.Show(title, message, okAction, okText, cancelAction, cancelText, completion);
	}

	public static void ShowTrainingStatusUpDialog(MUTrainingJWData.TrainingExeResponceData exe, string title, string charaName, string okText, string cancelText, System.Action okAction, System.Action cancelAction, System.Action completion)
	{
		// Here it is the OK action that gets an empty default.
		MUDialogs.Show(title, charaName + "のステータスが" + exe.allstatus.upstatuscount + "つ上がりました", okAction ?? (() => { }), okText, cancelAction, cancelText, completion);
	}

	public static void ShowUnlockStoryDialog(string title, string storyName, string okText, string cancelText, System.Action okAction, System.Action cancelAction, System.Action completion)
	{
		MUDialogs.Show(title, "「" + storyName + "」が解放されました", okAction, okText, cancelAction, cancelText, completion);
	}
}
