namespace PRITALIX
{
	/// <summary>
	/// An int kept in the low 4 bits: 0 to 15.
	/// </summary>
	[System.Serializable]
	public struct IntBits4
	{
		private byte _bits;

		public int value
		{
			get { return _bits; }
			set { _bits = (byte)(value & 0x0F); }
		}
	}

	/// <summary>
	/// An int kept in the low 7 bits: 0 to 127.
	/// </summary>
	[System.Serializable]
	public struct IntBits7
	{
		private byte _bits;

		public int value
		{
			get { return _bits; }
			set { _bits = (byte)(value & 0x7F); }
		}
	}
}
