/*
 * Shows the profile comment editor in a content dialog with confirm and cancel buttons. On
 * confirm, the text of the input field is passed to okAction.
 */
using UnityEngine;
using System;

public class MUProfileDialogs : MUDialogs {

	public static void ShowComment(Action<string> okAction = null, Action cancelAction = null, Action completion = null){
		var dialogContent = MUProfileEditCommentDialogContent.GetContent();
		dialogContent.SetContent();
		Action action = () => {
			okAction(dialogContent.comment.textComponent.text);
		};
		MUContentDialog.GetContentDialog().ShowWithButton("自己紹介編集",dialogContent,action,"変更する", cancelAction , "いいえ" ,completion);

	}

}
