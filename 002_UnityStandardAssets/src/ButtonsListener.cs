/*
 * Relays UI button calls to static events so that listeners need no reference to the buttons. Each
 * method raises its event only when something has subscribed.
 */
using UnityEngine;

public class ButtonsListener : MonoBehaviour {
    public delegate void weaponChangeEvent(int weaponNum);

    public static event weaponChangeEvent WeaponChangeEvent;

    public delegate void playerModelChangeEvent(int modelNum);

    public static event playerModelChangeEvent PlayerModelChangeEvent;

    public delegate void playerModelChooseEvent();

    public static event playerModelChooseEvent PlayerModelChooseEvent;

    void OnEnable()
    {
        
    }

    public void PlayerWeaponChange(int weaponNum)
    {
        // The null check avoids invoking an event with no subscribers; weaponNum is passed through
        // unchanged.
        if (WeaponChangeEvent != null)
            WeaponChangeEvent(weaponNum);
    }

    public void PlayerModelChoose()
    {
        if (PlayerModelChooseEvent != null)
            PlayerModelChooseEvent();
    }
}
