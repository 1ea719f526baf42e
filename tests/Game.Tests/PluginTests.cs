// Tests of the plug-in stand-ins' own rules: the CRI cue list read from the acb bytes, cue time on the frame clock, a tween's end.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PluginTests : GameRun
{
	[Theory]
	[InlineData("click_loop 1000\r\nbgm_01\t90500\n\n", "click_loop 1000|bgm_01 90500")]
	[InlineData(new byte[] { 0x40, 0x55, 0x54, 0x46, 0xff, 0xfe, 0x00, 0x0a }, "")]
	[InlineData(new byte[0], "")]
	public void AcbTextGivesItsCuesWithLengthsAndOtherBytesNone(object acb, string cues)
	{
		CriAtom.AddCueSheet("sheet", acb as byte[] ?? Encoding.UTF8.GetBytes((string)acb), null, null);
		Assert.Equal(cues, string.Join("|", CriAtom.GetAcb("sheet").GetCueInfoList().Select(c => c.name + " " + c.length)));
	}

	[Fact]
	public void CueTimeFollowsTheFrameClockAndEndsAfterItsLength()
	{
		CriAtom.AddCueSheet("se", Encoding.UTF8.GetBytes("tap 1000"), null, null);
		var player = new CriAtomExPlayer();
		player.SetCue(CriAtom.GetAcb("se"), "tap");
		player.Start();

		Host.RunSeconds(0.5f);
		Assert.Equal(500, player.GetTime());
		Assert.Equal(CriAtomExPlayer.Status.Playing, player.GetStatus());

		Host.RunSeconds(0.5f);
		Assert.Equal(CriAtomExPlayer.Status.PlayEnd, player.GetStatus());
	}

	[Fact]
	public void TweenEndsExactlyOnItsTarget()
	{
		var image = new GameObject("fade").AddComponent<Image>();
		var tween = uTools.uTweenAlpha.Begin(image.gameObject, 0.5f, 0f, 0.3f, 1f);
		tween.easeType = uTools.EaseType.easeInQuart;

		Host.RunSeconds(0.5f);

		Assert.Equal(1f, tween.alpha);
		Assert.Equal(1f, image.color.a);
	}
}
