/*
 * Data classes for a user profile. They are filled from a parsed response through the PRITALIX
 * JWData property processor. ProfileData maps a nickname, a comment, two follow flags, a costume
 * list and a nested FavoriteActorData. FavoriteActorData maps an actor id, four stat values and a
 * list of integer costume ids.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MUProfileJWData{
	public class ProfileData : PRITALIX.JWData {

		private string _nickName = string.Empty;
		public string nickName {
			get {
				return _nickName;
			}
		}
		private string _comment = string.Empty;
		public string comment {
			get {
				return _comment;
			}
		}
		private bool _follow = false;
		public bool follow {
			get {
				return _follow;
			}
		}
		private bool _follower = false;
		public bool follower {
			get {
				return _follower;
			}
		}
		
		private List<MUCostumeMasterData> _costumeDataList = null;
		public List<MUCostumeMasterData> costumeDataList {
			get {
				return _costumeDataList;
			}
		}

		private FavoriteActorData _favoriteActor = null;
		public FavoriteActorData favoriteActor {
			get {
				return _favoriteActor;
			}
		}

		/// <summary>
		/// The JSON keys differ from the field names: "following" fills follow and "followed" fills
		/// follower. Each Property call binds a key to a field by reference, with the third
		/// argument as its default. The two DataProperty calls build nested JWData objects and pass
		/// this profile as their parent.
		/// </summary>
		protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent) {
			proc.Property("nickname", ref _nickName, string.Empty);
			proc.Property("comment", ref _comment, string.Empty);
			proc.Property("following", ref _follow, false);
			proc.Property("followed", ref _follower, false);
			proc.DataProperty<MUCostumeMasterData>( "costumes",ref _costumeDataList, this);
			proc.DataProperty<FavoriteActorData>( "favoriteActor",ref _favoriteActor, this);
		}

	}

	public class FavoriteActorData : PRITALIX.JWData {

		private int _actorId = 0;
		public int actorId {
			get {
				return _actorId;
			}
		}
		private int _rhythm = 0;
		public int rhythm {
			get {
				return _rhythm;
			}
		}
		private int _technique = 0;
		public int technique {
			get {
				return _technique;
			}
		}
		private int _physical = 0;
		public int physical {
			get {
				return _physical;
			}
		}
		private int _charisma = 0;
		public int charisma {
			get {
				return _charisma;
			}
		}
		
		private List<int> _costumes = null;
		public List<int> costumes {
			get {
				return _costumes;
			}
		}

		/// <summary>
		/// Here the costumes key reads a plain list of ints. In ProfileData the same key name
		/// builds MUCostumeMasterData objects instead.
		/// </summary>
		protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent) {
			proc.Property("actorId", ref _actorId, 0);
			proc.Property("rhythm", ref _rhythm, 0);
			proc.Property("technique", ref _technique, 0);
			proc.Property("physical", ref _physical, 0);
			proc.Property("charisma", ref _charisma, 0);
			proc.Property("costumes", ref _costumes);
		}

	}

}
