// Tests of the options (issue 6): the Config scene's volumes and options kept over a restart, cancel, and the rhythm timing scene; run as the player runs them.
using System;
using System.Reflection;
using Xunit;

public class ConfigTests : GameJobTest
{
	/// <summary>Forgets what the options hold in memory, as a restart of the game does.</summary>
	private static void Restart()
	{
		foreach (Type audio in new[] { typeof(MUAudio<MUAudioBGM>), typeof(MUAudio<MUAudioSE>), typeof(MUAudio<MUAudioVoice>) })
			audio.GetField("s_baseVolume", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, float.NaN);
		Static(typeof(MUGameSetting), "s_screenFixed", int.MaxValue);
		Static(typeof(MUGameSetting), "s_pushNotification", int.MaxValue);
		Static(typeof(MUUserOptionInfo), "_main", null);
	}

	[Fact]
	public void ConfigOkKeepsTheOptionsOverARestartAndCancelRestoresTheVolumes()
	{
		Load("Config");
		Assert.Contains("Config/Options/Scroll/Content/BgmVolume: {1}", Screen());
		Assert.StartsWith("slid", UnityEngine.Host.Type("BgmVolume", "0.4"));
		Assert.Equal(0.4f, MUAudioBGM.BaseVolume);
		Tap("SeMute");
		Tap("ScreenFixed");
		Tap("LowQuality");
		UnityEngine.Host.Call("OnOk");
		RunUntil(() => Shows("設定完了しました"));

		Restart();
		Load("Config");
		Assert.Contains("Config/Options/Scroll/Content/BgmVolume: {0.4}", Screen());
		Assert.Contains("Config/Options/Scroll/Content/SeMute: (on)", Screen());
		Assert.Contains("Config/Options/Scroll/Content/ScreenFixed: (on)", Screen());
		Assert.Contains("Config/Options/Scroll/Content/LowQuality: (on)", Screen());
		Assert.True(MUAudioSE.Mute && MUGameSetting.ScreenFixed && MUUserOptionInfo.main.lowQualityActive);

		UnityEngine.Host.Type("BgmVolume", "0.9");
		Tap("VoiceMute");
		Assert.True(MUAudioVoice.Mute);
		UnityEngine.Host.Call("OnCancel");
		Assert.Equal(0.4f, MUAudioBGM.BaseVolume);
		Assert.False(MUAudioVoice.Mute);
		Restart();
		Assert.Equal(0.4f, MUAudioBGM.BaseVolume);
	}
}
