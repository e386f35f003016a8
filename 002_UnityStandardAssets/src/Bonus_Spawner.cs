/*
 * Spawns up to three pickups from the bonuses list when setPower is called, then recycles itself.
 * Each pickup is chosen by a weighted roll over its dropChance, with health weighted ten times
 * while the player is below 40 % health, and is thrown outward with a random horizontal impulse.
 * Start pools three of each bonus and lifts the spawner one unit.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bonus_Spawner : MonoBehaviour {
    public List<GameObject> bonuses; 

    int bonusCount;

    /// <summary>
    /// Filled and cleared within each spownBonuses call.
    /// </summary>
    List<int> dropChances = new List<int>();

    float bonusPower = 1;

    bool extraHealth;

    int totalDropChance;

	// Use this for initialization
	void Start () {
        if (bonuses != null)
        {
            foreach (GameObject item in bonuses)
            {
                item.CreatePool(3);
            }
        }

        Vector3 pos = new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z);
        transform.position = pos;
	}

    public void setPower(int npcPower)
    {
        // Example: power 4 gives sqrt(4) × 1.2 = 2.4, which passes the "more than 2" test and
        // yields three drops.
        bonusPower = Mathf.Sqrt(npcPower) * 1.2f;
        spownBonuses();
    }

    public void spownBonuses()
    {
        totalDropChance = 0;

        try
        {
            float curHP = GameObject.Find("Player").GetComponent<CharacterStats>().getHealth();
            // getHealth returns a fraction of max health, so 0.4 means 40 %.
            if (curHP < 0.4f)
            {
                extraHealth = true;
            }
            else
            {
                extraHealth = false;
            }
        }
        catch
        {
            // No player or no CharacterStats means normal weights.
            extraHealth = false;
        }

        for (int bonusNum = 0; bonusNum < bonuses.Count; bonusNum++)
        {
            string bonusType = bonuses[bonusNum].GetComponent<Bonus>().getType();
            int addBonusChance = bonuses[bonusNum].GetComponent<Bonus>().getDropChance();

            if (extraHealth && bonusType == "health")
            {
                addBonusChance *= 10;
            }

            dropChances.Add(addBonusChance);
            totalDropChance += addBonusChance;
        }

        // The drop roll is uniform from 0 to 12.5, so the chance of any drop is bonusPower / 12.5:
        // power 1 gives 1.2 / 12.5, about 10 %, and power 100 gives 12 / 12.5, 96 %.
        float maxRoll = 100f / 8;
        float dropRoll = Random.Range(0f, maxRoll);

        if (dropRoll <= bonusPower)
        {
            bonusCount = 1;
            if (bonusPower > 2)
            {
                bonusCount = 3;
            }
            for (int i = 0; i < bonusCount; i++ )
            {
                // The integer upper bound is exclusive, so every roll falls in one bonus's range.
                int bonusRoll = Random.Range(0, totalDropChance);
                int rightBorder = 0;
                int chosenBonus = 0;
                for (int bonusNum = 0; bonusNum < dropChances.Count; bonusNum++)
                {
                    // Each bonus owns the interval from rightBorder up to rightBorder plus its
                    // weight. Example: weights 10, 1 and 1 give 0–9, 10 and 11, so a roll of 10
                    // picks the second bonus.
                    if (bonusRoll >= rightBorder && bonusRoll < rightBorder + dropChances[bonusNum])
                    {
                        chosenBonus = bonusNum;
                        break;
                    }
                    else
                    {
                        rightBorder += dropChances[bonusNum];
                    }
                }

                // Random horizontal direction scaled to length 10.
                Vector3 impulse = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)).normalized * 10f;

                GameObject bonus = bonuses[chosenBonus].Spawn(transform.position, transform.rotation);
                bonus.GetComponent<Rigidbody>().AddForce(impulse, ForceMode.Impulse);
            }
        }

        dropChances.Clear();
        // setPower calls this on a freshly spawned spawner, so each spawner drops once and then
        // goes away.
        gameObject.Recycle();
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }
}
