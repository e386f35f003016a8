using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class LocalisationManager : MonoBehaviour {

	private static LocalisationManager _instance;

	private GameObject translatableText;
	private GameObject[] translatableTexts;

	public static LocalisationManager Instance
	{
		get
		{
			// If the instance reference has not been set, yet,
			// try to find and instance or create a new one.
			if (_instance == null)
			{
				// Try finding instance of the manager in the scene.
				_instance = FindObjectOfType(typeof(LocalisationManager)) as LocalisationManager;
				
				// If object can not be found, try to instantiate it from prefab in Resources folder.
				if (_instance == null) 
				{
					// The prefab must be in a Resources folder and named exactly after the class.
					GameObject objectInstance = 
						Instantiate(Resources.Load<GameObject>(typeof(LocalisationManager).ToString()));
					
					_instance = objectInstance.GetComponent<LocalisationManager>();
					
					// Name it for easier identification.
					objectInstance.name = "(singleton) " + typeof(LocalisationManager).ToString();
					
					// Mark as do not destroy, so that it persists between level loads.
					DontDestroyOnLoad(objectInstance);
				}
			}
			
			return _instance;
		}
	}

	public static void Initialise()
	{
		// Only texts present now are translated; objects created or activated later keep their
		// text until this runs again.
		Instance.Translate();
	}

	private void Translate()
	{
		string language = LanguageHelper.Get2LetterISOCodeFromSystemLanguage();

		LanguageManager.Instance.ChangeLanguage(language);

		// Only active tagged objects are found, and each object's name is its lookup key.
		translatableTexts = GameObject.FindGameObjectsWithTag ("TranslatableText");
		foreach (GameObject translatableText in translatableTexts) {
			// Catching everything means a tagged object without a Text component does not stop the
			// rest.
			try {
					// A key with no value leaves the text unchanged.
					if (LanguageManager.Instance.GetTextValue (translatableText.name) != null) {
							translatableText.GetComponent<Text> ().text = LanguageManager.Instance.GetTextValue (translatableText.name);
					}
			} catch {
			}
		}
	}
}
