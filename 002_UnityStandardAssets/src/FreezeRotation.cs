using UnityEngine;

public class FreezeRotation : MonoBehaviour {

	private Quaternion rotation;
	private Transform weaponPlatform;

	void OnEnable () 
	{
		// The search includes inactive children; without a child named "WeaponPlatform", reading
		// its rotation below throws.
		foreach (Transform child in transform.root.GetComponentsInChildren<Transform>(true)) 
		{
			if (child.name == "WeaponPlatform") 
			{
				weaponPlatform = child;
				break;
			}
		}
		rotation = weaponPlatform.rotation;
	}

	void LateUpdate () 
	{
		// Only the y and w parts are kept; this runs in LateUpdate so it follows the platform's
		// movement this frame.
		rotation = weaponPlatform.rotation;
		rotation.x = 0f;
		rotation.z = 0f;
		transform.rotation = rotation;
	}
}
