// Tests of the plug-in stand-ins' own rules: the CRI cue list read from the acb bytes, cue time on the frame clock, a tween's end.
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PluginTests
{
	[Fact]
	public void AcbTextGivesItsCuesWithLengths()
	{
		CriAtom.AddCueSheet("rhythm", Encoding.UTF8.GetBytes("click_loop 1000\r\nbgm_01\t90500\n\n"), null, null);

		var cues = CriAtom.GetAcb("rhythm").GetCueInfoList();

		Assert.Equal(2, cues.Length);
		Assert.Equal("click_loop", cues[0].name);
		Assert.Equal(1000, cues[0].length);
		Assert.Equal("bgm_01", cues[1].name);
		Assert.Equal(90500, cues[1].length);
	}

	[Fact]
	public void UnknownAcbGivesNoCues()
	{
		CriAtom.AddCueSheet("binary", new byte[] { 0x40, 0x55, 0x54, 0x46, 0xff, 0xfe, 0x00, 0x0a }, null, null);
		CriAtom.AddCueSheet("blank", new byte[0], null, null);

		Assert.Empty(CriAtom.GetAcb("binary").GetCueInfoList());
		Assert.Empty(CriAtom.GetAcb("blank").GetCueInfoList());
	}

	[Fact]
	public void CueTimeFollowsTheFrameClockAndEndsAfterItsLength()
	{
		Host.Reset();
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
		Host.Reset();
		var image = new GameObject("fade").AddComponent<Image>();
		var tween = uTools.uTweenAlpha.Begin(image.gameObject, 0.5f, 0f, 0.3f, 1f);
		tween.easeType = uTools.EaseType.easeInQuart;

		Host.RunSeconds(0.5f);

		Assert.Equal(1f, tween.alpha);
		Assert.Equal(1f, image.color.a);
	}
}
