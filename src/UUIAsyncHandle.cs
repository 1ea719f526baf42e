using UnityEngine;

#pragma warning disable 0108

/// <summary>
/// Exposes only a cancel flag.
/// </summary>
public interface UUIAsyncHandle {
	bool isCancel { get; }
}
