/*
 * Instance returns a lazily found SoundManager, or instantiates the Resources prefab "Test",
 * renames it and keeps it across scene loads; testMessage logs through that instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{

	private static SoundManager _instance;

	public static SoundManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance =  FindObjectOfType(typeof(SoundManager)) as SoundManager;
				if (_instance == null)
				{
                    Debug.Log("try to create");
                    GameObject testGO = (GameObject)Instantiate(Resources.Load("Test"));
					_instance = testGO.GetComponent<SoundManager>();
					testGO.name = "(singleton) "+ typeof(SoundManager).ToString();   
					
					DontDestroyOnLoad(testGO);
				}
				
			}
			return _instance;
		} 
	}

	
	public static void testMessage(string msg)
	{
		Instance.LogMessage(msg);
	}
	
	void LogMessage(string msg)
	{
		Debug.Log(msg);
	}
}
