/*
 * Singleton that spawns enemies and life pickups. Each StartSpawn call first lowers the count of
 * scheduled enemies by one. It then raises the target count as kills grow and schedules delayed
 * Spawn calls until the count reaches the target. Finally it starts a coroutine that may drop a
 * short-lived life pickup while the player's health is low. Spawn picks the enemy prefab from the
 * kill count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnEnemies : MonoBehaviour
{

    public static SpawnEnemies instance;

    public GameObject enemyObj, enemyObj1, enemyObj2, life;
    public float minX = -1;
    public float maxX = 7;
    public float minY = -1.5f;
    public float maxY = 5.2f;
    public float timeBetweenSpawns = 3;
    public float minTimeBetweenSpawns = 1;
    /// <summary>
    /// Number of enemies scheduled. Each StartSpawn call lowers it by one before topping up.
    /// </summary>
    int noOfSpawnedEnemies = 1;
    int targetNumberOfEnemies = 1;
    bool spawnHard;

    private void Start()
    {

        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
    public void StartSpawn()
    {

        if(GameController.instance.enemiesKilled > 30)
        {
            // The target only rises, to 2 after 5 kills and 3 after 30. Nothing here lowers it.
            targetNumberOfEnemies = 3;
        }else if(GameController.instance.enemiesKilled > 5)
        {
            targetNumberOfEnemies = 2;
        }
        noOfSpawnedEnemies--;
        print("no:" + noOfSpawnedEnemies + ";" + targetNumberOfEnemies);
        // For example, with 6 kills and a count of 1: the count drops to 0, the target is 2, and
        // two Spawns are scheduled. The next call schedules just one.
        while (noOfSpawnedEnemies < targetNumberOfEnemies)
        {
            // Each Invoke gets its own random delay, so enemies arrive at different times.
            Invoke("Spawn", Random.Range(minTimeBetweenSpawns, timeBetweenSpawns));
            noOfSpawnedEnemies++;
        }
        StartCoroutine(SpawnLife());
    }

    void Spawn()
    {
        if (GameController.instance.enemiesKilled > 10)
        {
            Vector2 spawnPos = new Vector2(Random.Range(minX, maxX), Random.Range(minY, maxY));
            Instantiate(enemyObj1, spawnPos, transform.rotation);
            // The integer Range picks from 0 to 3, so an extra enemyObj2 appears at a fixed point
            // in 1 of 4 spawns.
            if (Random.Range(0, 4) == 1)
                Instantiate(enemyObj2, new Vector2(maxX, -.4f), transform.rotation);

        }
        else
        {
            Vector2 spawnPos = new Vector2(Random.Range(minX, maxX), Random.Range(minY, maxY));
            Instantiate(enemyObj, spawnPos, transform.rotation);
        }
    }



    IEnumerator SpawnLife()
    {
        // The total wait is the random delay plus the minimum, 2 to 4 seconds with the defaults.
        yield return new WaitForSeconds(Random.Range(minTimeBetweenSpawns, timeBetweenSpawns));
        yield return new WaitForSeconds(minTimeBetweenSpawns);
        if (Player.instance.health <= 2 && Random.Range(0, 3) == 1)
        {
            // There is a 1-in-3 chance when health is 2 or below. With the defaults, x falls
            // between 1 and 3.5, and the pickup disappears after 5 seconds.
            GameObject lifePreff = Instantiate(life, new Vector2(Random.Range(minX + 2, maxX / 2), Random.Range(minY, maxY)), transform.rotation);
            Destroy(lifePreff, 5);
        }
    }

}
