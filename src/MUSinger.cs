using PRITALIX;

/// <summary>
/// A show's singer kind, read from the server's "singerType" key.
/// </summary>
public static class MUSinger {
	public enum Type {
		Npc,
	}

	public static readonly EnumInfosWithKey<Type> Infos = new EnumInfosWithKey<Type>(new EnumInfoWithKey<Type>[] {
		new EnumInfoWithKey<Type>(Type.Npc, "npc", "NPC"),
	});
}
