/*
 * Respawns the player when a model change event arrives, whichever overload is called. After a
 * frame it destroys the object named "Player" and instantiates the saved model at the spawner's
 * pose. It then enables the Ai component in demo mode or PlayerController otherwise.
 */
using System.Collections;

using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerSpawner : MonoBehaviour{
	public bool demo;
	public GameObject[] models;
		
	public void PlayerSpawn(int i){ //Spawn() called when model is choosen.
		StartCoroutine (Spawncooldown());
	}

	public void PlayerSpawn(){ //Spawn() called when model is choosen.
		StartCoroutine (Spawncooldown());
	}

	IEnumerator Spawncooldown(){
		yield return 0;
		GameObject player = GameObject.Find ("Player");
		if (player != null) {
			Destroy(player);
		}
		// Defaults to model 0 when no choice is saved; the index must lie within models.
		int activeModel = PlayerPrefs.GetInt("ActivePlayerModel", 0);
		GameObject newPlayerModel = Instantiate(models[activeModel], transform.position, transform.rotation);
		var ai = newPlayerModel.GetComponent<Ai>();
		if(ai != null){
			ai.enabled = demo;
		}
		var pc = newPlayerModel.GetComponent<PlayerController>();
		if(pc != null){
			pc.enabled = !demo;
		}
	}

	void OnEnable(){
		ButtonsListener.PlayerModelChangeEvent += PlayerSpawn;
	}

	void OnDisable(){
		ButtonsListener.PlayerModelChangeEvent -= PlayerSpawn;
	}
}
