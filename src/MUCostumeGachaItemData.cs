/*
 * Holds one gacha result: the costume, an optional voice clip, an optional cut-in sprite and the
 * text lines. Any constructor that does not replace `texts` keeps the two default lines.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MUCostumeGachaItemData {
	public MUCostumeData costumeData;
	public AudioClip voice;
	public Sprite cutin;
	public string[] texts = {"わたくしのハッピーは、皆さまのもの！",
		"皆さまのハッピーも、皆様のもの！！　すこぶる正当なマナーですわ！"};

	//コスチューム・テキスト・ボイス・カットイン
	public MUCostumeGachaItemData(MUCostumeData cosData, List<string> textList, List<AudioClip> voi, List<Sprite> sp)
	{
		costumeData = cosData;
		texts = textList.ToArray();
		// Only the first entry of each list is used. An empty list leaves voice or cut-in null,
		// and a null cut-in makes the completion manager take the normal path.
		if (voi.Count != 0)
			voice = voi[0];
		if (sp.Count != 0) {
			cutin = sp[0];
			Debug.Log(sp.Count);
			Debug.Log(sp[0].name);
			Debug.Log(cosData.actorid);
		}
	}

	public MUCostumeGachaItemData(MUCostumeData cosData)
	{
		costumeData = cosData;
	}
	//テストデータ
	public MUCostumeGachaItemData()
	{
		// Takes the first owned costume and sets placeholder texts, with no voice.
		costumeData = MUGameManager.instance.ownUserData.costumes.At(0);
		texts = new List<string> {"hoo","fooo"}.ToArray();
		voice = null;
	}

	public void Init(MUCostumeData cosData, List<string> textList, AudioClip voi)
	{
		costumeData = cosData;
		texts = textList.ToArray();
		voice = voi;
	}



}
