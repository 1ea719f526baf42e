/*
 * Holds string keys for building the argument Hashtable passed to iTween's ValueTo, so callers
 * share one spelling of each key. They are static readonly, so their values are set once when the
 * type initializes.
 */
using UnityEngine;

public class iTweenUtil {
	/// <summary>
	/// The trailing comments mark the kind of value expected under each key; some keys carry no
	/// mark.
	/// </summary>
	public static readonly string VALUETO_NAME				= "name";				//s
	public static readonly string VALUETO_FROM				= "from";				//f
	public static readonly string VALUETO_TO				= "to";					//f
	public static readonly string VALUETO_TIME				= "time";				//f
	public static readonly string VALUETO_SPEED				= "speed";				//f
	public static readonly string VALUETO_DELAY				= "delay";				//f
	public static readonly string VALUETO_EASETYPE			= "easetype";			//Enum 
	public static readonly string VALUETO_LOOPTYPE			= "looptype";			//Enum 
	public static readonly string VALUETO_ONSTART			= "onstart";			//method
	public static readonly string VALUETO_ONSTARTTARGET		= "onstarttarget";
	public static readonly string VALUETO_ONSTARTPARAMS		= "onstartparams";
	public static readonly string VALUETO_ONUPDATE			= "onupdate";
	public static readonly string VALUETO_ONUPDATETARGET	= "onupdatetarget";
	public static readonly string VALUETO_ONCOMPLETE		= "oncomplete";			//method
	public static readonly string VALUETO_ONCOMPLETETARGET	= "oncompletetarget";
	public static readonly string VALUETO_IGNORETIMESCALE	= "ignoretimescale";
}
