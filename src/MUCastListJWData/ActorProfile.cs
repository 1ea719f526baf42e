/*
 * Turns an actor-profile JSON payload into a list of per-actor records, and lets callers find one
 * record by actor id. ActorProfile reads the "list" key as a JWDataList of Info objects and copies
 * each one into _infoList. Each Info reads its own number and text fields by key. GetInfo then
 * walks _infoList from the start to find a match.
 */
using UnityEngine;
using System.Collections.Generic;
//アクター時プロフィールjsonデータからアクターごとの情報を取得するJWDataクラス

namespace MUCastListJWData
{
	[System.Serializable]
	public class ActorProfile : PRITALIX.JWData
	{
		/// <summary>
		/// Filled by PropertyProcess. Each pass appends to the list, so entries already present are
		/// kept.
		/// </summary>
		public List<Info> _infoList;

		protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
		{
			PRITALIX.JWDataList<Info> infoList = null;
			// The processor fills the local infoList from the "list" key. Its entries are then
			// copied one by one into the serialized _infoList field.
			proc.DataProperty("list", ref infoList, this);
			
			// Created only when absent, so an existing list is appended to rather than replaced.
			if (_infoList == null) {
				_infoList = new List<Info>();
			}
			
			foreach (Info data in infoList) {
				_infoList.Add(data);	
			}
		}

		/// <summary>
		/// Returns the first entry whose actorId matches, or null when none does. With duplicate
		/// ids the earlier entry wins. Each lookup is a linear scan, so its cost grows with the
		/// list length.
		/// </summary>
		public Info GetInfo(int actorId)
		{
			Info tmp = null;
			
			foreach (var info in _infoList) {
				if (info.actorId == actorId) {
					tmp = info;
					break;
				}
			}
			
			return tmp;
		}
		
		[System.Serializable]
		public class Info : PRITALIX.JWData
		{
			[SerializeField]
			private int _actorId;
			[SerializeField]
			private int _idx;
			[SerializeField]
			private int _age;
			[SerializeField]
			private int _favor;
			[SerializeField]
			private int _unread;
			[SerializeField]
			private int _unlocked;
			[SerializeField]
			private string _resourceId;
			[SerializeField]
			private string _actorType;
			[SerializeField]
			private string _name;
			[SerializeField]
			private string _nameKana;
			[SerializeField]
			private string _nameSpell;
			[SerializeField]
			private string _charaVoice;
			[SerializeField]
			private string _birthday;
			[SerializeField]
			private string _bloodType;
			[SerializeField]
			private string _horoscope;
			[SerializeField]
			private string _height;
			[SerializeField]
			[Multiline]
			private string _birthplace;
			[SerializeField]
			[Multiline]
			private string _belong;
			[SerializeField]
			[Multiline]
			private string _animal;
			[SerializeField]
			[Multiline]
			private string _favorite;
			[SerializeField]
			[Multiline]
			private string _ability;
			
			public int	actorId	{ get { return _actorId; } }
			public int	idx	{ get { return _idx; } }
			public int	age	{ get { return _age; } }
			public int	favor { get { return _favor; } }
			public int	unread { get { return _unread; } }
			/// <summary>
			/// Only a stored value of exactly 1 reads as unlocked. Zero and any other number read
			/// as locked.
			/// </summary>
			public bool	unlocked { get { return (_unlocked == 1) ? true : false; } }
			public string resourceId { get { return _resourceId; } }
			public string actorType { get { return _actorType; } }
			public string name { get { return _name; } }
			public string nameKana { get { return _nameKana; } }
			public string nameSpell { get { return _nameSpell; } }
			public string charaVoice { get { return _charaVoice; } }
			public string birthday { get { return _birthday; } }
			public string bloodType { get { return _bloodType; } }
			public string horoscope { get { return _horoscope; } }
			public string height { get { return _height; } }
			public string birthplace { get { return _birthplace; } }
			public string belong { get { return _belong; } }
			public string animal { get { return _animal; } }
			public string favorite { get { return _favorite; } }
			public string ability { get { return _ability; } }

			protected override void PropertyProcess (PropertyProcessor proc, PRITALIX.JWData parent)
			{
				// Each call binds one JSON key to its backing field, with 0 or an empty string
				// passed as the third argument. The unlocked key is read as an int here and turned
				// into a bool only by its getter.
				proc.Property("actorId", ref _actorId, 0);
				proc.Property("idx", ref _idx, 0);
				proc.Property("age", ref _age, 0);
				proc.Property("unlocked", ref _unlocked, 0);
				proc.Property("favor", ref _favor, 0);
				proc.Property("unread", ref _unread, 0);
				proc.Property("resourceId", ref _resourceId, string.Empty);
				proc.Property("actorType", ref _actorType, string.Empty);
				proc.Property("name", ref _name, string.Empty);
				proc.Property("nameKana", ref _nameKana, string.Empty);
				proc.Property("nameSpell", ref _nameSpell, string.Empty);
				proc.Property("charaVoice", ref _charaVoice, string.Empty);
				proc.Property("birthday", ref _birthday, string.Empty);
				proc.Property("bloodType", ref _bloodType, string.Empty);
				proc.Property("horoscope", ref _horoscope, string.Empty);
				proc.Property("height", ref _height, string.Empty);
				proc.Property("birthplace", ref _birthplace, string.Empty);
				proc.Property("belong", ref _belong, string.Empty);
				proc.Property("animal", ref _animal, string.Empty);
				proc.Property("favorite", ref _favorite, string.Empty);
				proc.Property("ability", ref _ability, string.Empty);

			}
		}
	}
}
