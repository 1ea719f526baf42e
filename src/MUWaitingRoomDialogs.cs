/*
 * Shows the cast picker in a content dialog titled キャラ選択: 決定 passes the content's selectedId to
 * completion, while 戻る does nothing.
 */
using UnityEngine;

public class MUWaitingRoomDialogs : MUDialogs
{
	public static void ChangeCast (int charaId, PRITALIX.JWDataList<MUWaitingRoomJWData.ActorList> actorInfoList, System.Action<int> completion)
	{
		var content = MUWaitingRoomChangeCastDialogContent.GetContent ();
		content.SetContent (actorInfoList, charaId);
		System.Action onOk = () => {
			completion (content.selectedId);
		};

		MUContentDialog.GetContentDialog (only:true).ShowWithButton ("キャラ選択", content, onOk ,"決定" ,()=>{}, "戻る");
	}


}
