using System;

namespace Spine {
	public enum TextureWrap {
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}

	/// <summary>
	/// A interface to decouple the specific texture loader from the atlas loader.
	/// </summary>
	public interface TextureLoader {
		/// <summary>
		/// Called once per atlas page; Unload frees what Load created.
		/// </summary>
		void Load (AtlasPage page, String path);
		void Unload (Object texture);
	}
}
