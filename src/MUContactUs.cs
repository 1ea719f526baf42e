/*
 * Builds a prefilled support mail and hands it to the platform as a mailto URL. The body gets a
 * fixed notice, the device model and OS, and then either the player's id and name or a no-player
 * line. Subject and body are percent-encoded before they are joined.
 */
using UnityEngine;

using System;

public static class MUContactUs
{
	public static void Show()
	{
		MUOwnUserData ownUserData = MUGameManager.instance.ownUserData;
		
		string deviceMode		= SystemInfo.deviceModel;

        string title = "レジェンヌお問い合わせ";

		string content
			= "こちらにお問い合わせ内容をご記入下さい。"
			+ "\n※メールの着信設定を受信可能な状態にして頂きますよう、お願い致します。"
			+ "\nまた、ドメイン指定などのメール設定を行なっている場合は、"
			+ "\n「@publisher.example」が受信できるように指定を解除していただいた上で、"
			+ "\nお問い合わせ頂きますよう、お願いいたします。"
			+ "\n--------お問い合わせ内容----------"
			+ "\n\n\n---------※以下は消さないで下さい---------\n";

		content += "端末名                 : " + deviceMode + "\n";
		content += "OS情報                : " + SystemInfo.operatingSystem + "\n";
		
		// A userId of 0 counts as no player, so neither id nor name is written.
		if ( ownUserData.userId == 0 )
		{
			content += "プレイヤー情報なし";
		}
		else
		{
			content += "プレイヤーID       : " + ownUserData.userId + "\n";
			content += "プレイヤーネーム: " + ownUserData.name;
		}

		// うまく引数に渡されないので、エスケープ
		content = System.Uri.EscapeDataString( content );
		title = System.Uri.EscapeDataString( title );
        
        var mailto = "mailto:support@mail.publisher.example"
        + "?subject=" + title + "&body=" + content;

		Application.OpenURL( mailto );
	}
}
