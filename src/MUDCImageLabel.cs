/*
 * Dialog content built from the Dialog/MUDCImageLabel prefab, with no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンテンツダイアログ(ラベル版).
/// </summary>
public class MUDCImageLabel : MUDialogContent {

	public static MUDCImageLabel GetContent() {
		return (UUMonoBehaviour.InstantiateAndGetComponent<MUDCImageLabel>("Dialog/MUDCImageLabel"));
	}
}
