/*
 * Dialog content that holds the comment input field. GetContent instantiates it from the
 * Dialog/MUProfileEditCommentDialogContent resource path, and SetContent has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUProfileEditCommentDialogContent : MUDialogContent {

	[SerializeField]
	private InputField _comment = null;
	public InputField comment {
		get {
			return _comment;
		}
	}
	public static MUProfileEditCommentDialogContent GetContent() {
		MUProfileEditCommentDialogContent content = UUMonoBehaviour.InstantiateAndGetComponent<MUProfileEditCommentDialogContent>("Dialog/MUProfileEditCommentDialogContent");

		return content;
	}

	public void SetContent() {
		
	}

}
