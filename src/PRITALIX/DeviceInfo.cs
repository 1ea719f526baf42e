/*
 * Works out which platform the app runs on from Unity's Application.platform, caches that value,
 * and builds an asset bundle folder name from it. It also exposes a push token and an available
 * storage figure.
 */
using System;
using System.IO;
using UnityEngine;

namespace PRITALIX
{
	public class DeviceInfo
	{
		public enum Platform
		{
			Unknown,

			Android,
			iOS,
			Windows,
			OSX
		}

		static	Platform _platform = Platform.Unknown;
		public	static	Platform	platform	{
			get {
				// Unknown doubles as the "not yet resolved" marker, so the switch runs only until
				// a platform has been stored.
				if( _platform == Platform.Unknown ) {
					switch( Application.platform ) {
					case RuntimePlatform.Android:
						_platform = Platform.Android;
						break;
					case RuntimePlatform.IPhonePlayer:
						_platform = Platform.iOS;
						break;
					default:
						_platform = Platform.iOS;
						break;
					}
				}
				return _platform;
			}
		}

		static	string		_pnsToken = String.Empty;
		public	static	string		pnsToken {
			get {
				return _pnsToken;
			}
		}

		static	string	_assetBundleDirectory;
		public	static	string	assetBundleDirectory {
			get {
				if( _assetBundleDirectory == null ) {
					// Joins "AssetBundle" and the platform enum name with the directory separator,
					// for example "AssetBundle" and "Android"; the result is cached after the
					// first read.
					_assetBundleDirectory = Path.Combine( "AssetBundle", platform.ToString() );
				}
				return _assetBundleDirectory;
			}
		}

		public	static	ulong	availableStorage	{
			get {
				var result = (ulong)0;
				result = AndroidUtil.getAvailableStorage();
				return result;
			}
		}
	}
}
