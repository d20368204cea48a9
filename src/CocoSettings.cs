/*
 * Test-mode switches kept in a ScriptableObject asset, loaded from Resources as CocoGlobalSettings
 * on first access and cached; a missing asset leaves null and retries later.
 */
using UnityEngine;

public class CocoSettings : ScriptableObject {
	
	public bool isTestMode = true;
	
	public bool isRvTestMode = true;
	
	public bool isStoreTestMode = true;
	
	public bool isLocalNotificationTestMode = true ;
	
	private static CocoSettings instance = null;
	public static CocoSettings Instance {
		get {
			if (instance == null) {
                instance = Resources.Load<ScriptableObject>("CocoGlobalSettings") as CocoSettings;
			}
			return instance;
		}
	}
}
