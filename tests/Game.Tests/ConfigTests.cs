// Tests of the options: the Config scene's volumes and options kept over a restart, cancel, and the rhythm timing scene; run as the player runs them.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConfigTests : MenuJobTest
{
	[Fact]
	public void ConfigOkKeepsTheOptionsOverARestartAndCancelRestoresTheVolumes()
	{
		Load("Config");
		// The BGM slider starts at 1, which the dump shows in braces.
		Assert.Contains("Config/Options/Scroll/Content/BgmVolume: {1}", Screen());
		// Moving the slider sets BaseVolume at once, before OK is pressed.
		Assert.StartsWith("slid", Host.Type("BgmVolume", "0.4"));
		Assert.Equal(0.4f, MUAudioBGM.BaseVolume);
		Tap("SeMute");
		Tap("ScreenFixed");
		Tap("LowQuality");
		Call("OnOk", "Config");
		RunUntil(() => Shows("設定完了しました"));

		// StartApp restarts the app, so each option saved by OK must come back from storage.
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
		// Cancel restores the volume and voice mute that were in force before the edits, not the
		// defaults.
		Call("OnCancel", "Config");
		Assert.Equal(0.4f, MUAudioBGM.BaseVolume);
		Assert.False(MUAudioVoice.Mute);
		// After a restart the volume is still 0.4, so Cancel saved nothing.
		StartApp();
		Assert.Equal(0.4f, MUAudioBGM.BaseVolume);

		// A device whose culture writes one half as "0,5" keeps the volume and mute over a restart.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma. A volume saved under it, and the mute saved earlier,
		// must still read back after a restart.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Load("Config");
			Host.Type("BgmVolume", "0.5");
			Call("OnOk", "Config");
			StartApp();
			Assert.True(MUAudioBGM.BaseVolume == 0.5f && MUAudioSE.Mute);
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	/// <summary>
	/// Toggles the push notification option once and saves it with OK.
	/// </summary>
	private void SwitchPushNotification()
	{
		Load("Config");
		Tap("PushNotification");
		Call("OnOk", "Config");
		RunUntil(() => Shows("設定完了しました"));
	}

	[Fact]
	public void NotificationsTitleSchedulesTheSavedOnesAgainAndThePushSwitchCancelsAndSchedulesThem()
	{
		MULocalNotificationManager.SetQuestSearch(3, System.DateTime.Now.AddHours(1));
		LocalNotification.Notification scheduled = Assert.Single(LocalNotification.scheduled);
		Assert.Equal("探索が完了したよ！", scheduled.message);
		// The delay is one hour in seconds, allowing up to ten seconds to pass before scheduling.
		Assert.InRange(scheduled.delaySec, 3590, 3600);

		StartApp();
		LocalNotification.Reset();
		Load("Title");
		// Reset clears what was recorded. Loading the title schedules the saved notice again, with
		// the same id.
		Assert.Equal(scheduled.id, Assert.Single(LocalNotification.scheduled).id);

		Load("Config");
		Assert.Contains("Config/Options/Scroll/Content/PushNotification: (on)", Screen());
		SwitchPushNotification();
		Assert.Empty(LocalNotification.scheduled);
		Assert.Contains(scheduled.id, LocalNotification.cancelled);
		// Switching push off cancels the notice by id and clears questNoticeActive.
		Assert.False(MUUserOptionInfo.main.questNoticeActive);

		StartApp();
		LocalNotification.Reset();
		Load("Title");
		Assert.Empty(LocalNotification.scheduled);
		SwitchPushNotification();
		// Switching push back on schedules the saved notice again, still with the same id.
		Assert.Equal(scheduled.id, Assert.Single(LocalNotification.scheduled).id);
	}

	[Fact]
	public void RhythmTimingFiveTapsGiveAnOffsetThatReflectStoresThenTheOptionsComeBack()
	{
		ReturningPlayer();
		LogIn("Config");
		Call("OnRhythmTiming");
		RunUntil(() => Shows("はじめる"));
		Press("はじめる");
		Host.RunSeconds(2f);
		// Five down and up pairs, 0.55 seconds apart, measure the timing.
		for (int tap = 0; tap < 5; tap++)
		{
			Call("OnRhythmDown");
			Call("OnRhythmUp");
			Host.RunSeconds(0.55f);
		}
		RunUntil(() => Shows("反映する"));
		string shown = Screen().First(line => line.Contains("判定タイミングを調整しました"));
		// The number is read between the colour tag's ">" and the next "<". For example,
		// "#FCAF04>12</color>" gives 12.
		int value = int.Parse(shown.Substring(shown.IndexOf("#FCAF04>") + 8).Split('<')[0]);
		Assert.InRange(value, -50, 50);
		Assert.NotEqual(0, value);
		Press("反映する");
		// Reflecting returns to Config, and the wait ends once its options, showing the slider at
		// {1}, are back.
		RunUntil(() => MUGameManager.instance.currentScene == MUSceneID.Config && Shows("{1}"));
		// The stored offset is the shown value divided by 100, so 12 becomes 0.12. It survives OK
		// and a restart.
		Assert.Equal(value / 100f, MUACConfig.RhythmOffset.value);
		Call("OnOk", "Config");
		RunUntil(() => Shows("設定完了しました"));
		StartApp();
		Assert.Equal(value / 100f, MUACConfig.RhythmOffset.value);
	}
}
