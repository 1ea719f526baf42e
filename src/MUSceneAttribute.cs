using System;

/// <summary>
/// Names the MUSceneID of the scene a root class belongs to.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class MUSceneAttribute : Attribute {
	private MUSceneID _sceneID;

	public MUSceneAttribute(MUSceneID sceneID) {
		_sceneID = sceneID;
	}
}
