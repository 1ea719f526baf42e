/*
 * Stores the actor passed to its constructor and does nothing else.
 */
using UnityEngine;

public class MUActorMotionController {
	private MUActor					_actor;

	public MUActorMotionController(MUActor actor_) {
		_actor = actor_;
	}
}
