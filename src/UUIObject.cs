using UnityEngine;

#pragma warning disable 0108

/// <summary>
/// A Cleanup-only contract.
/// </summary>
public interface UUIObject {
	void Cleanup();
}
