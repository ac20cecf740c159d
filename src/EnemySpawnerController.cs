/*
 * Runs a set number of waves from one spawn point. When the countdown shown in the timer text
 * reaches zero, a coroutine spawns as many enemies as the wave number, one second apart. The tower
 * is then restored to full health and the next countdown starts. After the last wave, spawning
 * stops and an end message is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class EnemySpawnerController : MonoBehaviour
{
    [SerializeField] private GameObject enemy;
    [SerializeField] private Transform spawnerPos;
    [SerializeField] private int spawnCount;
    [SerializeField] private float waveTimer;
    public TextMeshProUGUI timerText;
    [SerializeField] private float totalWave;
    [SerializeField] private float waveTime;
    public TowerController tower;
    private int spawnInterval = 1;
    private EnemySpawnerController instance;
    private int waveCount = 1;
    private bool hasWave = true;

    void Awake() {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {   
        waveTimer = waveTime;
    }

    // Update is called once per frame
    void Update()
    {
        if(hasWave == true)
        {
        if(waveTimer <= 0)
        {
            spawnCount = waveCount;
            StartCoroutine(spawnEnemyFuntion(enemy, spawnInterval, spawnCount));
            waveTimer = waveTime;
            tower.restoreFullHP();
            waveCount++;
        }
        else
            {
                waveTimer -= Time.deltaTime;
                // The cast truncates, so 4.7 seconds remaining shows as 4.
                timerText.text = "Wave " + waveCount.ToString() + " start in: " + ((int)waveTimer).ToString();
            }
        // With totalWave 3, the waves spawn 1, 2 and 3 enemies. After the third, waveCount becomes
        // 4 and this check ends the waves on that same frame.
        if(waveCount == totalWave + 1)
        {
            StopCoroutine(spawnEnemyFuntion(enemy, spawnInterval, spawnCount));
            hasWave = false;
            timerText.text = "Wave has Ended!! You has been cleared this game!!!";
        }
        }
    }
    IEnumerator spawnEnemyFuntion(GameObject enemy, int spawninterval, int spawnCount)
    {
        for(int i = 0; i < spawnCount; i++)
        {
            var en = Instantiate(enemy, new Vector2(spawnerPos.position.x, spawnerPos.position.y), Quaternion.identity);
            // Spawned enemies start facing left through a -1 X scale.
            en.transform.localScale = new Vector3(-1,1,1);
            yield return new WaitForSeconds(spawninterval);
        }
    }
}
