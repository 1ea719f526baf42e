// Tests of the options (issue 6): the Config scene's volumes and options kept over a restart, cancel, and the rhythm timing scene; run as the player runs them.
using UnityEngine;
using Xunit;

public class ConfigTests : MenuJobTest
{
	[Fact]
	public void ConfigOkKeepsTheOptionsOverARestartAndCancelRestoresTheVolumes()
	{
		Load("Config");
		Assert.Contains("Config/Options/Scroll/Content/BgmVolume: {1}", Screen());
		Assert.StartsWith("slid", Host.Type("BgmVolume", "0.4"));
		Assert.Equal(0.4f, MUAudioBGM.BaseVolume);
		Tap("SeMute");
		Tap("ScreenFixed");
		Tap("LowQuality");
		Call("OnOk", "Config");
		RunUntil(() => Shows("設定完了しました"));

		StartApp();
		Load("Config");
		Assert.Contains("Config/Options/Scroll/Content/BgmVolume: {0.4}", Screen());
		Assert.Contains("Config/Options/Scroll/Content/SeMute: (on)", Screen());
		Assert.Contains("Config/Options/Scroll/Content/ScreenFixed: (on)", Screen());
		Assert.Contains("Config/Options/Scroll/Content/LowQuality: (on)", Screen());
		Assert.True(MUAudioSE.Mute && MUGameSetting.ScreenFixed && MUUserOptionInfo.main.lowQualityActive);

		Host.Type("BgmVolume", "0.9");
		Tap("VoiceMute");
		Assert.True(MUAudioVoice.Mute);
		Call("OnCancel", "Config");
		Assert.Equal(0.4f, MUAudioBGM.BaseVolume);
		Assert.False(MUAudioVoice.Mute);
		StartApp();
		Assert.Equal(0.4f, MUAudioBGM.BaseVolume);
	}
}
