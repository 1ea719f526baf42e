using PRITALIX;

/// <summary>
/// A song stage's difficulty, read from the server's "difficulty" key.
/// </summary>
public static class MUStageDifficulty {
	public enum Type {
		Easy,
		Normal,
	}

	public static readonly EnumInfosWithKey<Type> Infos = new EnumInfosWithKey<Type>(new EnumInfoWithKey<Type>[] {
		new EnumInfoWithKey<Type>(Type.Easy, "easy", "EASY"),
		new EnumInfoWithKey<Type>(Type.Normal, "normal", "NORMAL"),
	});
}
