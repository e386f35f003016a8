/*
 * Keeps the crystal total in PlayerPrefs under "CrystalsCount" behind a lazily created singleton.
 * Instance finds an existing CrystalsManager in the scene or instantiates the "CrystalsManager"
 * Resources prefab and keeps it across scene loads, and the static helpers forward to it. Each
 * change is saved at once and announced through OnChangeCrystalsCount with the change, not the new
 * total.
 */
using UnityEngine;

public class CrystalsManager : MonoBehaviour {

    public delegate void ChangeCrystalsCountEvent(int count);

    public static event ChangeCrystalsCountEvent OnChangeCrystalsCount;

    private static CrystalsManager _instance;

    private int crystalsCount;

    UnityEngine.UI.Text testText;

    void OnEnable()
    {
        loadCrystalsCount();
    }

    void loadCrystalsCount()
    {
        if (PlayerPrefs.HasKey("CrystalsCount"))
        {
            // A missing key is written as 0 below, so later reads always find it.
            crystalsCount = PlayerPrefs.GetInt("CrystalsCount");
        }
        else
        {
            crystalsCount = 0;
            PlayerPrefs.SetInt("CrystalsCount", 0);
            PlayerPrefs.Save();
        }
    }

    public void instanceChangeCrystalsCount(int changeCount)
    {
        // A change that would take the cached total below zero is dropped without an event.
        // Example: with 5 crystals a change of −7 does nothing, while −5 leaves 0.
        if (crystalsCount + changeCount >= 0)
        {
            // Re-reads the stored value before adding, so the saved total is the base for the
            // change.
            crystalsCount = PlayerPrefs.GetInt("CrystalsCount");
            crystalsCount = crystalsCount + changeCount;
            PlayerPrefs.SetInt("CrystalsCount", crystalsCount);
            PlayerPrefs.Save();

            if (OnChangeCrystalsCount != null)
            {
                // Listeners get the change, for example −3, not the new total.
                OnChangeCrystalsCount(changeCount);
            }
        }
    }

    public int instanceGetCrystalsCount()
    {
        // Reads storage directly rather than the cached field.
        return PlayerPrefs.GetInt("CrystalsCount");
    }

    public static CrystalsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (CrystalsManager)FindObjectOfType(typeof(CrystalsManager));
 
                if (_instance == null)
                {
                    // With no instance in the scene, a copy of the prefab is made, renamed and
                    // kept through scene loads.
                    GameObject container = Instantiate(Resources.Load<GameObject>("CrystalsManager"));
                    _instance = container.GetComponent<CrystalsManager>();
                    container.name = "(singleton) " + typeof(CrystalsManager).ToString();
        
                    DontDestroyOnLoad(container);
                }
            }
 
            return _instance;
        }
    }
    public static void Initialise()
    {
        // Reloads the count from storage, creating the singleton first if needed.
        Instance.loadCrystalsCount();
    }

    public static void changeCrystalsCount(int count)
    {
        Instance.instanceChangeCrystalsCount(count);
    }

    public static int getCrystalsCount()
    {
        return Instance.instanceGetCrystalsCount();
    }
}
