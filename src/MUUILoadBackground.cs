/*
 * Queues a texture load for _path on a shared request list and shows the loaded texture in the
 * RawImage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 背景. シーンの読み込みに合わせて_pathのテクスチャを読み込んで貼る.
/// </summary>
public class MUUILoadBackground : MonoBehaviour {
	[SerializeField] private string _path;
	[SerializeField] private RawImage _image;

	public void AddResourcesRequests(List<UUResources.IRequest> requests) {
		// An empty path queues nothing, and the image keeps what it has.
		if (string.IsNullOrEmpty(_path)) {
			return;
		}
		requests.Add(new UUResources.Request<Texture>(_path, result => { _image.texture = result.asset; }));
	}
}
