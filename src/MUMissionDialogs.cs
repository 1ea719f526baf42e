/*
 * Builds and shows the bulk mission reward dialog: a reward-text content prefab wrapped in a
 * non-system content dialog with a close button.
 */
using System;
using MUMissionJWData;

public class MUMissionDialogs:MUDialogs{
        /// <summary>
        /// ミッション達成ダイアログ
        /// </summary>
        public static void ShowMissionAllReward(string rewardText,Action okAction=null,Action cancelAction=null,Action completion=null){
                MUMissionRewardDialogContent content = MUMissionRewardDialogContent.GetContent();
		content.SetContent(rewardText);
		// cancelText is null here, so only the close label is supplied.
		MUContentDialog
			.GetContentDialog(systemDialog: false, only: true)
			.ShowWithButton(title: "課題報酬受け取り", content: content,
				okAction: okAction,
				okText: "閉じる",
				cancelAction: cancelAction, cancelText: null, completion: completion);
	}
}
