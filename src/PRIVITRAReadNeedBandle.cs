/*
 * Scans story script lines to list the asset bundles a story needs. ReadCharacterBundleData maps
 * lines to character bundle names through the static CharacterKeyValue table.
 * ReadResourcesBundleData splits each line into comma tokens with Analysis. It then collects
 * source, sound, background, voice and costume names from =se, =bgm, =background, voice= and
 * costume= tokens, skipping duplicates. Results come back in ADBundleData, whose character slot is
 * given the source list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ADBundleData{
	public ADBundleData(
		List<string> c,
		List<string> sound,
		List<string> background,
		List<string> voice,
		List<string> costume
	){
		characterList = c;
		soundList = sound;
		backgroundList = background;
		voiceList = voice;
		costumeList = costume;
	}
	public List<string> characterList,soundList,backgroundList,voiceList,costumeList;
}

public class PRIVITRAReadNeedBandleData : MonoBehaviour {

	/// <summary>
	/// This table must be filled before ReadCharacterBundleData runs; while it is empty, that
	/// method returns an empty list.
	/// </summary>
	public static Dictionary<string,string> CharacterKeyValue = new Dictionary<string, string>();

	//キャラ
	public static List<string> ReadCharacterBundleData(List<string> data){
		List<string> characterList = new List<string>();

		foreach(string line in data){
			foreach(KeyValuePair<string,string> kv in CharacterKeyValue){
				// Keys match as substrings anywhere in the line, so one line can add several
				// characters.
				if (line.IndexOf (kv.Key) >= 0) {
					if (!characterList.Contains (kv.Value)) {
						characterList.Add (kv.Value);	
					}
				}
			}
		}

		return characterList;
	}

	//背景SE 音楽 立ち絵 ボイス
	public static ADBundleData ReadResourcesBundleData(List<string> data){

		List<string> sourceList = new List<string>();
		List<string> soundList = new List<string>();
		List<string> backgroundList = new List<string>();
		List<string> voiceList = new List<string>();
		List<string> costumeList = new List<string>();

		foreach(string line in data){
			List<string> sp = Analysis (line);

			if (sp == null) {
				continue;
			}

			// =ソースの読み込み
			if (line.IndexOf ("@") >= 0 ||line.IndexOf("＠") >= 0) {//ソースの時の処理
				List<string> _soul = new List<string>(line.Split(','));
				if(_soul.Count != 0){
					string soure = PRIVITRAManager.ReplaceAny(_soul[0],"＠@",string.Empty);

					if (!sourceList.Contains (soure)) {
						sourceList.Add (soure);
					}
				}
			}

			foreach (string st in sp) {
				// =seの分析
				if (st == "=se") {
					string seName = GetBundleName (sp, "name");

					if (seName == null) {
						continue;
					}
					// One =se entry may name several sounds joined by &; name=a&b adds both a and
					// b.
					List<string> sps = new List<string> (seName.Split ('&'));
					foreach (string st2 in sps) {
						if (!soundList.Contains (st2)) {
							soundList.Add (st2);
						}
					}
				}

				//=bgmの分析
				if (st == "=bgm") {
					string bgmName = GetBundleName (sp, "name");
					if (bgmName == null) {
						continue;
					}
					if (!soundList.Contains (bgmName)) {
						soundList.Add (bgmName);
					}
				}

				//=background
				if (st == "=background") {
					string backgroundName = GetBundleName (sp, "name");

					if (backgroundName == null) {
						continue;
					}
					if (!backgroundList.Contains (backgroundName)) {
						backgroundList.Add (backgroundName);
					}
				}


				//ボイスデータの分析
				if (st.IndexOf ("voice=") >= 0) {
					string voiceName = GetBundleName (sp, "voice");
					if (voiceName == null) {
						continue;
					}
					// Voice names are lowercased before splitting; other names keep their case.
					voiceName = voiceName.ToLower ();
					List<string> sps = new List<string> (voiceName.Split ('&'));
					foreach (string st2 in sps) {
						if (!voiceList.Contains (st2)) {
							voiceList.Add (st2);
						}
					}
				}
				//コスチュームの分析
				if (st.IndexOf ("costume=") >= 0) {
					string costumeName = GetBundleName (sp, "costume");

					if (costumeName == null) {
						continue;
					}
					if (!costumeList.Contains (costumeName)) {
						costumeList.Add (costumeName);
					}
				}
			}
		}

		// bg_0000 is always appended, even if the scan already found it.
		backgroundList.Add ("bg_0000");

		return new ADBundleData (
			sourceList,
			soundList,
			backgroundList,
			voiceList,
			costumeList
		);
	}

	/// <summary>
	/// Returns the text after the first = in the first token that contains target, so name=bg_01
	/// gives bg_01; if no token matches, it returns null.
	/// </summary>
	public static string GetBundleName(List<string> data,string target){
		foreach (string st in data) {
			if (st.IndexOf (target) >= 0) {
				List<string> sp = new List<string> (st.Split('='));
				return sp [1];
			}
		}

		return null;
	}

	public static List<string> Analysis(string data){

		// An empty line yields null, which callers skip.
		if (data.Length == 0) {
			// 全部の時点で分析を終了する
			return null;
		}

		List<string> sp = new List<string> ();
		// The ideographic comma and the full-width ampersand and at sign are turned into ASCII, so
		// the comma and & splits work on both forms.
		data = PRIVITRAManager.ReplaceAny(data,"、",",");
		data = PRIVITRAManager.ReplaceAny(data,"＆","&");
		data = PRIVITRAManager.ReplaceAny(data,"\u3000 ",string.Empty);
		data = PRIVITRAManager.ReplaceAny(data,"＠","@");


		return new List<string>(data.Split(','));
	}
}
