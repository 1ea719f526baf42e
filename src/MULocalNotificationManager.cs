/*
 * Keeps the pending local notifications for farm plantation and production and for quest letters
 * and searches in an encrypted persistent store, and registers them again with
 * LocalNotificationManager whenever one changes. Each change follows the same order: cancel the
 * registered notifications by their stored ids, update the stored entries, then let
 * EntryNotification set badges by fire time, renumber the pending entries from 0, schedule them
 * and save the store. The store is loaded on first access, which also subscribes to the farm and
 * quest notice switches in the user options, so toggling a switch reruns that cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PRITALIX;

public static class MULocalNotificationManager
{
		public enum NotifiyType
		{
				FARM_PLANTATION,
				FARM_PRODUCTION,
				QUEST_LETTER,
				QUEST_SEARCH,
		}

		private static readonly string SAVE_DICTIONARY = "localNotifycation";

		private static readonly string SAVE_FILE = "data";

		private static readonly string TITLE = "フレンドラ";

		/// <summary>
		/// Multiplier that folds a port into a quest-letter key: QUEST_LETTER (2) × 1000 + port 5
		/// gives 2005.
		/// </summary>
		private static readonly int QUEST_SEARCH_ID = 1000;


		private static readonly TimeSpan _addTime = UUTimeSpan.New(10f);

		private static List<MULocalNotificationData> notifiList = new List<MULocalNotificationData>();

		private static Dictionary<int, string> textDictionary = new Dictionary<int, string>() {
				{(int)NotifiyType.FARM_PLANTATION , "畑に植えた作物が完成したよ！"},
				{(int)NotifiyType.FARM_PRODUCTION , "生産品が完成したよ！"},
				{(int)NotifiyType.QUEST_LETTER , "探索中のドラコからメッセージが届いてるよ！"},
				{(int)NotifiyType.QUEST_SEARCH , "探索が完了したよ！"},
		};

		private static MULocalNotificationDataDictionary _localNotifyDataDictionary;
		private static MULocalNotificationDataDictionary localNotifiyDataDictionary
		{
				get
				{
						if (_localNotifyDataDictionary == null){
								_localNotifyDataDictionary = new MULocalNotificationDataDictionary();


								// A missing file or empty text leaves the store empty.
								if (FileUtility.ExistsPersistentFile(SAVE_DICTIONARY, SAVE_FILE, encrypt: true)) {
										string text;
										FileUtility.ReadPersistentString(SAVE_DICTIONARY, SAVE_FILE, out text, encrypt: true);
					
										if (!string.IsNullOrEmpty(text)){
												_localNotifyDataDictionary.ReadJson(text , null);
										}
					
								}

								// Unsubscribing first means each handler stays attached only once
								// if the store is rebuilt.
								MUUserOptionInfo.main.onChangeFarmNoticeActive -= OnChangeFarmNoticeActive;
								MUUserOptionInfo.main.onChangeQuestNoticeActive -= OnChangeQuestNoticeActive;

								MUUserOptionInfo.main.onChangeFarmNoticeActive += OnChangeFarmNoticeActive;
								MUUserOptionInfo.main.onChangeQuestNoticeActive += OnChangeQuestNoticeActive;
						}

						return _localNotifyDataDictionary;
				}
		}

		/// <summary>
		/// ローカル通知の登録を行います
		/// </summary>
		public static void EntryNotification()
		{
						// Badges are set first, so each entry carries its number before it is
						// scheduled.
						SetBadgeNumber();

						int notifiyId = 0;
						foreach(var data in localNotifiyDataDictionary){
								if (IsFinishNotification(data)) continue;

								long delaySecond = GetDelaySecond(data);

								// Ids are handed out afresh from 0 in store order; entries skipped
								// here keep their old id.
								data.SetNotifiId(notifiyId);
							  LocalNotificationManager.SetNotification(data.notifiyId , data.message  , TITLE , data.message  , delaySecond , data.badgeNumber);
								notifiyId ++;
						}
		
						// Saved after scheduling, so the stored ids match what was registered and
						// CancelAllNotification can cancel those notifications later.
						WriteLocalNotification();
		}

		public static bool IsFinishNotification(MULocalNotificationData data)
		{
				// An entry counts as finished when its fire time has passed, it is switched off,
				// or the computed delay is negative.
				if (data.fireTime < System.DateTime.Now || !data.notification){
						return true;
				}
				long delay = GetDelaySecond(data);
				if (delay < 0) {
						return true;
				}
				return false;
		}

		public static long GetDelaySecond(MULocalNotificationData data)
		{
				return UUTimeSpan.GetTickIntSeconds(data.fireTime - System.DateTime.Now);
		}

    // 現在通知中のバッチ番号を更新
		private static void SetBadgeNumber()
		{
        notifiList.Clear();
        
		    foreach (var data in localNotifiyDataDictionary) {
		        if (IsFinishNotification(data)) continue;
		        
		        notifiList.Add(data);
		    }

		    // The earliest fire time gets badge 1: entries due at 9:00, 10:00 and 11:00 get 1, 2
		    // and 3.
		    var list = notifiList.OrderBy(data => data.fireTime);
		    int badgeNumber = 1;
		    
		    foreach (var data in list) {
		        data.SetBadgeNumber(badgeNumber);
		        badgeNumber++;
		    }
		}


		private static void SetNotification(int notifyType, string message, System.DateTime fireDateTime , bool setNotification , int subId = 0)
		{
				// Cancelling happens before the store changes, while the stored ids still match
				// the registered notifications.
				CancelAllNotification();

				var data = GetNotificationData(notifyType);
				data.SetData(notifyType, message, fireDateTime , setNotification , subId);


				// The entry is taken out and put back after SetData, so the store holds it for its
				// id.
				localNotifiyDataDictionary.Remove(data);
				localNotifiyDataDictionary.Add(data);

            EntryNotification();
		}

		private static void WriteLocalNotification()
		{
				FileUtility.WritePersistentString( SAVE_DICTIONARY, SAVE_FILE , localNotifiyDataDictionary.GetJson() , encrypt: true, noBackup: true);
		}

		private static MULocalNotificationData GetNotificationData(int notifiyType)
		{
				// Returns a new entry that is not in the store when the id is absent, so callers
				// check ContainsId where presence matters.
				var data = localNotifiyDataDictionary.AtId(notifiyType);
			  if (data == null) {
			      data = new MULocalNotificationData();
			  }
			  return data;
		}

		private static void OnChangeFarmNoticeActive()
		{
				CancelAllNotification();
				foreach(var data in localNotifiyDataDictionary){
						// Ids 0 and 1 are the two farm types.
						if (data.id < 2) {
								data.SetNotificationActive(MUUserOptionInfo.main.farmNoticeActive);
						}
				}

				EntryNotification();
	  }

		private static void OnChangeQuestNoticeActive()
		{
				CancelAllNotification();
				foreach(var data in localNotifiyDataDictionary){
						// Every id above 1: quest search (3) and quest letters (2000 plus the
						// port).
						if (data.id > 1) {
								data.SetNotificationActive(MUUserOptionInfo.main.questNoticeActive);
						}
				}
				EntryNotification();
		}


		private static void CancelAllNotification()
		{
				foreach(var data in localNotifiyDataDictionary){
								// Switched-off entries are skipped, because EntryNotification
								// never schedules them.
								if (data.notification) {
								    LocalNotificationManager.CancelNotification(data.notifiyId);
								}
				}
		}


		public static void CancelFarmPlantationNotification(int recipeId)
		{
				int notifiyType = (int)NotifiyType.FARM_PLANTATION;
				MULocalNotificationData data = GetNotificationData(notifiyType);
				// The entry is removed only when it belongs to the same recipe; a call for another
				// recipe leaves it in place.
				if (localNotifiyDataDictionary.ContainsId(notifiyType) && data.subId == recipeId) {
				    CancelAllNotification();
						localNotifiyDataDictionary.Remove(data);
						EntryNotification();
				}
		}

		public static void CancelFarmProductionNotification(int recipeId)
		{
				int notifiyType = (int)NotifiyType.FARM_PRODUCTION;
				MULocalNotificationData data = GetNotificationData(notifiyType);
				if (localNotifiyDataDictionary.ContainsId(notifiyType) && data.subId == recipeId) {
				    CancelAllNotification();
						localNotifiyDataDictionary.Remove(data);
						EntryNotification();
				}
		}

		public static void CancelQuestSearchNotification(int portId)
		{
				int notifiyType = (int)NotifiyType.QUEST_SEARCH;
				MULocalNotificationData data = GetNotificationData(notifiyType);
				if (localNotifiyDataDictionary.ContainsId(notifiyType) && data.subId == portId) {
				    CancelAllNotification();
						localNotifiyDataDictionary.Remove(data);
						EntryNotification();
				}
		}

		public static void CancelQuestLetterNotification(int portId)
		{
				int notifiyType = (int)NotifiyType.QUEST_LETTER * QUEST_SEARCH_ID + portId;
				MULocalNotificationData data = GetNotificationData(notifiyType);
				// The port is already part of the key, so no subId check is needed.
				if (localNotifiyDataDictionary.ContainsId(notifiyType)) {
				    CancelAllNotification();
						localNotifiyDataDictionary.Remove(data);
						EntryNotification();
				}
		}

		public static void Init()
		{
		    LocalNotificationManager.Init();
				// Schedules whatever was stored in the previous session.
				EntryNotification();
		}

		public static void SetFarmPlantation(System.DateTime last , int recipeId)
		{
		    int notifyType = (int)NotifiyType.FARM_PLANTATION;
				// The time is pushed back by the fixed _addTime offset before it is compared and
				// stored.
				last += _addTime;

				if (!localNotifiyDataDictionary.ContainsId(notifyType)) {
						SetNotification(notifyType, textDictionary[notifyType], last, MUUserOptionInfo.main.farmNoticeActive, recipeId);
						return;
				}
				var data = GetNotificationData(notifyType);
				// An existing entry is replaced only by a later time, so the store keeps the
				// latest finish; an earlier time is ignored.
				if (data.fireTime < last) {
						SetNotification(notifyType, textDictionary[notifyType], last , MUUserOptionInfo.main.farmNoticeActive, recipeId);
				}
		}

		public static void SetFarmProduction(System.DateTime last , int recipeId)
		{
				int notifyType = (int)NotifiyType.FARM_PRODUCTION;
				last += _addTime;

				if (!localNotifiyDataDictionary.ContainsId(notifyType)) {
						SetNotification(notifyType, textDictionary[notifyType], last, MUUserOptionInfo.main.farmNoticeActive, recipeId);
						return;
				}
				var data = GetNotificationData(notifyType);
				if (data.fireTime < last) {
						SetNotification(notifyType, textDictionary[notifyType], last, MUUserOptionInfo.main.farmNoticeActive, recipeId);
				}
		}

		public static void SetQuestLetter(int portId , System.DateTime last)
		{
					int notifyType = (int)NotifiyType.QUEST_LETTER;

					// There is no earlier-time check: each port's letter entry is overwritten on
					// every call, and subId stays 0.
					SetNotification(notifyType * QUEST_SEARCH_ID + portId, textDictionary[notifyType], last, MUUserOptionInfo.main.questNoticeActive);
		}

		public static void SetQuestSearch(int portId , System.DateTime last)
		{
				int notifyType = (int)NotifiyType.QUEST_SEARCH;
				if (!localNotifiyDataDictionary.ContainsId(notifyType)) {
						SetNotification(notifyType, textDictionary[notifyType], last, MUUserOptionInfo.main.questNoticeActive , portId);
						return;
				}
				var data = GetNotificationData(notifyType);
				// As with the farm entries, only a later finish replaces the stored search,
				// whichever port it came from.
				if (data.fireTime < last) {
						SetNotification(notifyType, textDictionary[notifyType], last, MUUserOptionInfo.main.questNoticeActive , portId);
				}
		}
}
