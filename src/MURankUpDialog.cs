/*
 * Loads and instantiates the rank-up content dialog by its prefab name, optionally as a system
 * dialog.
 */
using UnityEngine;

/// <summary>
/// ランクアップのコンテンツダイアログ.
/// </summary>
public class MURankUpDialog : MUContentDialog {
	public static MURankUpDialog GetRankUpDialog(bool systemDialog=false) {
		return (LoadAndInstantiate<MURankUpDialog>("MURankUpDialog", systemDialog, true));
	}
}
