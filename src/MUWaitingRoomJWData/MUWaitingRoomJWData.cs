/*
 * Data classes for the waiting room's server responses, each filled by JWData through its
 * PropertyProcess override, which pairs a JSON key with a backing field and a fallback of 0 or an
 * empty string. SoundData is the root for one actor and holds the music and voice lists plus a
 * costume entry; MusicData and VoiceData each describe one playable item, and ActorList describes
 * one selectable actor. Parsed values are exposed through getters only; the one writable member is
 * the AudioClip on music and voice entries, which the scene assigns once that clip has loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using PRITALIX;

namespace MUWaitingRoomJWData
{
    /// <summary>
    /// Nested lists and the costume object are read with DataProperty and this as parent, unlike
    /// the plain Property calls in the leaf classes.
    /// </summary>
    public class SoundData : JWData
    {
        private List<VoiceData> _voiceList;
        private List<MusicData> _musicList;
        private CostumeInfo _costumeInfo;

        public List<VoiceData> voiceList { get { return _voiceList; } }
        public List<MusicData> musicList { get { return _musicList; } }
        public CostumeInfo costumeInfo { get { return _costumeInfo; } }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.DataProperty("musicList", ref _musicList, this);
            proc.DataProperty("voiceList", ref _voiceList, this);
            // The JSON key is "costumeList", but it is read into a single CostumeInfo rather than
            // a list.
            proc.DataProperty("costumeList", ref _costumeInfo, this);
        }

    }

    public class MusicData : JWData
    {
        private int _privateMusicId;
        private int _actorId;
        private int _categoryid;
        private int _userMusicId;
        private string _type;
        private string _title;
        private string _summary;
        private string _resourceId;
        private string _lyric;
        private string _compose;
        private string _imageId;

        /// <summary>
        /// Not part of the JSON; stays null until the scene loads the "music/" resource named by
        /// resourceId and assigns it here.
        /// </summary>
        private AudioClip _clip;

        public int privateMusicId { get { return _privateMusicId; } }
        public int actorId { get { return _actorId; } }
        public int categoryId { get { return _categoryid; } }
        public int userMusicId { get { return _userMusicId; } }
        public string type { get { return _type; } }
        public string title { get { return _title; } }
        public string summary { get { return _summary; } }
        public string resourceId { get { return _resourceId; } }
        public string lyric { get { return _lyric; } }
        public string compose { get { return _compose; } }
        public string imageId { get { return _imageId; } }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("privateMusicId", ref _privateMusicId, 0);
            proc.Property("actorId", ref _actorId, 0);
            // The field is spelled _categoryid, but the JSON key and the categoryId property both
            // use a capital I.
            proc.Property("categoryId", ref _categoryid, 0);
            proc.Property("userMusicId", ref _userMusicId, 0);
            proc.Property("type", ref _type, string.Empty);
            proc.Property("title", ref _title, string.Empty);
            proc.Property("summary", ref _summary, string.Empty);
            proc.Property("resourceId", ref _resourceId, string.Empty);
            proc.Property("lyric", ref _lyric, string.Empty);
            proc.Property("compose", ref _compose, string.Empty);
            proc.Property("imageId", ref _imageId, string.Empty);
        }

        public AudioClip clip { get { return _clip; } set { _clip = value; } }
    }

    /// <summary>
    /// Same layout as MusicData, except that situation and message take the place of type, lyric
    /// and compose, and the user id key is userVoiceId; it still reads a privateMusicId key.
    /// </summary>
    public class VoiceData : JWData
    {
        private int _privateMusicId;
        private int _actorId;
        private int _categoryId;
        private int _userVoiceId;
        private string _situation;
        private string _title;
        private string _summary;
        private string _resourceId;
        private string _message;
        private string _imageId;

        /// <summary>
        /// Null until the scene assigns it after loading the "voice/" resource named by resourceId.
        /// </summary>
        private AudioClip _clip;
        
        public int privateMusicId { get { return _privateMusicId; } }
        public int actorId { get { return _actorId; } }
        public int categoryId { get { return _categoryId; } }
        public int userVoiceId { get { return _userVoiceId; } }
        public string situation { get { return _situation; } }
        public string title { get { return _title; } }
        public string summary { get { return _summary; } }
        public string resourceId { get { return _resourceId; } }
        public string message { get { return _message; } }
        public string imageId { get { return _imageId; } }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("privateMusicId", ref _privateMusicId, 0);
            proc.Property("actorId", ref _actorId, 0);
            proc.Property("categoryId", ref _categoryId, 0);
            proc.Property("userVoiceId", ref _userVoiceId, 0);
            proc.Property("situation", ref _situation, string.Empty);
            proc.Property("title", ref _title, string.Empty);
            proc.Property("summary", ref _summary, string.Empty);
            proc.Property("resourceId", ref _resourceId, string.Empty);
            proc.Property("message", ref _message, string.Empty);
            proc.Property("imageId", ref _imageId, string.Empty);
        }

        public AudioClip clip { get { return _clip; } set { _clip = value; } }
    }

    public class CostumeInfo : JWData
    {
        private int _tops;
        private int _bottoms;
        private int _set;

        public int tops { get { return _tops; } }
        public int bottoms { get { return _bottoms; } }
        /// <summary>
        /// The JSON key is "set"; it is exposed under the name setCostume.
        /// </summary>
        public int setCostume { get { return _set; } }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("tops", ref _tops, 0);
            proc.Property("bottoms", ref _bottoms, 0);
            proc.Property("set", ref _set, 0);
        }
    }

    /// <summary>
    /// One entry of the actor list, parsed as a JWDataList&lt;ActorList&gt; under the "list" key;
    /// unlocked is kept as the raw integer.
    /// </summary>
    public class ActorList : JWData
    {
        private int _actorId;
        private int _idx;
        private int _unlocked;
        private string _name;

        public int actorId { get { return _actorId; } }
        public int idx { get { return _idx; } }
        public int unlocked { get { return _unlocked; } }
        public string name { get { return _name; } }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("actorId", ref _actorId, 0);
            proc.Property("idx", ref _idx, 0);
            proc.Property("unlocked", ref _unlocked, 0);
            proc.Property("name", ref _name, string.Empty);
        }
    }
}
