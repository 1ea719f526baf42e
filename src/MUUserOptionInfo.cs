/*
 * Loads the shared option data from the persistent "UserOptionInfo"/"option" file on first access,
 * writes the defaults there when the file cannot be read, and saves the data again on
 * UpdateOption.
 */
using MiniJSON;
using UnityEngine;

public class MUUserOptionInfo
{
		private static MUUserOptionData _main;
		public static MUUserOptionData main
		{
				get
				{
						if (_main == null) {
								_main = new MUUserOptionData();

								string jsonString;
								if (PRITALIX.FileUtility.ReadPersistentString("UserOptionInfo", "option", out jsonString, true)) {
									  _main.ReadJsonObject(Json.Deserialize(jsonString),null);
								}
								else {
										jsonString = _main.GetJson();
										PRITALIX.FileUtility.WritePersistentString("UserOptionInfo", "option", jsonString , true , true);
								}
						}
						return _main;
				}
		}

		public static void UpdateOption()
		{
				// Until main is first read nothing is loaded to save, so the call does nothing.
				if (_main != null) {
						string jsonString = _main.GetJson();
						PRITALIX.FileUtility.WritePersistentString("UserOptionInfo", "option", jsonString , true , true);
				}
		}
}
