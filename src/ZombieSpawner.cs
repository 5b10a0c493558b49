/*
 * Spawns pooled zombies at random horizontal positions on a timer that shortens with each spawn,
 * and tracks which spawned zombies are still active. Enabling starts two coroutines: one spawns
 * and adds to createdZombies, the other drops inactive entries every frame. GameOver halts both,
 * and Reset returns active zombies to the pool and restores the starting delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class ZombieSpawner : MonoBehaviour {

    public float delay;
    public GameObject zombiePrefab;
    public float range = 2.5f;
    public float startDelay = 1;
    public float minDelay = 0.6f;
    public float delayDimRate = 0.01f;

    public bool spawn = true;

    public List<GameObject> createdZombies = new List<GameObject>();

	void OnEnable() {
        ObjectPool.instance.CreatePool(zombiePrefab, 10);
        spawn = true;
        delay = startDelay;
        StartCoroutine(SpawnZombie());
        StartCoroutine(CheckAliveZombies());
	}

    IEnumerator SpawnZombie() {
        while(spawn) {
            // The delay shrinks by delayDimRate per spawn and is clamped at minDelay, so with the
            // defaults it goes from 1 to 0.6 after about 40 spawns.
            delay -= delayDimRate;

            if(delay < minDelay) {
                delay = minDelay;
            }

            var pos = new Vector3(Random.Range(-range, range), transform.position.y, 0);
            createdZombies.Add(ObjectPool.instance.GetObject(zombiePrefab.name, pos, true));
            yield return new WaitForSeconds(delay);
        }
    }

    IEnumerator CheckAliveZombies() {
        while(spawn) {
            for(int i = 0; i < createdZombies.Count; i ++) {
                if(!createdZombies[i].activeSelf) {
                    createdZombies.Remove(createdZombies[i]);
                    // Steps back so the element that shifted into slot i is also checked.
                    i--;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public void GameOver() {
        spawn = false;
        StopAllCoroutines();
    }

    public void Reset() {
        delay = startDelay;

        for(int i = 0; i < createdZombies.Count; i++) {
            if(createdZombies[i].activeSelf) {
                ObjectPool.instance.PoolObject(createdZombies[i]);
            }
        }
        createdZombies.Clear();
    }
}
