using System.Collections.Generic;
using UnityEngine;
using System.IO;

///////////////////////////////////////////////////////////////////////////////
/// 
/// mulib: contents audio
/// 
/// 音声管理
/// 
///////////////////////////////////////////////////////////////////////////////

public class MUAudioVoice : MUAudio<MUAudioVoice>
{
	// 追加
	public static new void AddResourceRequests(List<UUResources.IRequest> requests, string name,  UUResources.OnCompletion<AudioClip> completion)
	{
		// NOTE: 空の場合は追加しない
		if(!string.IsNullOrEmpty(name))
		{
			// 通常
			requests.Add(new UUResources.Request<AudioClip>(Path.Combine("voice", name.ToLower() /** NOTE: ファイル名は小文字変換. */), completion));
		}
	}
}
