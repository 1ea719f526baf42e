/*
 * Two write-only properties copy strings straight into the follow and follower Text labels;
 * nothing else is stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUFriendTopMenu : MUBaseCanvas {
	[SerializeField] Text _followText = default(UnityEngine.UI.Text);
	[SerializeField] Text _followerText = default(UnityEngine.UI.Text);

	public string followText {set { _followText.text = value; } }
	public string followerText {set { _followerText.text = value; } }
}
