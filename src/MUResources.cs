/*
 * Loads actor assets through UUResources by name: avatars from Actor/ plus the name, voices from
 * Actor/vo_ plus the name, e.g. LoadVoice("x") loads Actor/vo_x.
 */
using UnityEngine;

public class MUResources : UUResources {
    public static void LoadAvatar(string name, OnCompletion<GameObject> completion) {
        Load<GameObject>("Actor/" + name, completion);
    }

    public static void LoadVoice(string name, OnCompletion<AudioClip> completion) {
        Load<AudioClip>("Actor/vo_" + name, completion);
    }
}
