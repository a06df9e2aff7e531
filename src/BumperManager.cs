/*
 * Spawns the player and enemy bumpers for a round and tracks which are alive. ClearAll must come
 * first: it drops the previous round's bumpers and refills the spawn positions that each Generate
 * call consumes. New bumpers start stopped, and enemies start with their bot paused, until
 * ResumeAllBumpers starts them all together.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class BumperManager : MonoBehaviour
{
    public GameObject playerPrefab;
    public GameObject enemyPrefab;
    public GameObject debugPlayer;
    public bool debug_searchBumpersOnStart;
    private Bumper playerBumper;

    private List<Vector3> nextSpawnPositions = new List<Vector3>();
    private List<Bumper> aliveBumpers = new List<Bumper>();
    private List<Enemy> enemies = new List<Enemy>();

    public List<Bumper> AliveBumpers
    {
        get { return aliveBumpers; }
    }

    public Bumper PlayerBumper
    {
        get { return playerBumper; }
    }

    void Awake()
    {
        if (debugPlayer) {
            playerBumper = debugPlayer.GetComponent<Bumper>();
        }
    }

    void Start()
    {
        if (debug_searchBumpersOnStart) {
            var bumpers = FindObjectsOfType<Bumper>();
            // Replaces the tracked list with every bumper found in the scene.
            aliveBumpers.Clear();
            aliveBumpers.AddRange(bumpers);
        }
    }

    public void ClearAll()
    {
        foreach (var bumper in aliveBumpers) {
            bumper.OnKilled -= OnBumperKilled;
        }
        aliveBumpers.Clear();
        enemies.Clear();
        
        // Bumpers are created as children of this object, so removing the children also destroys
        // them.
        TransformUtils.RemoveAllChildren(transform);
        nextSpawnPositions = SpawnCalculator.FindSpawnablePositions();
    }

    public void GeneratePlayerBumper(float powerScale)
    {
        var pos = ConsumeSpawnPos();
        playerBumper = CreateBumper(playerPrefab, pos, UnityEngine.Random.Range(0, 360));
        playerBumper.powerScale = powerScale;
        aliveBumpers.Add(playerBumper);
    }

    public void GenerateEnemyBumper(float minForce, float maxForce, float angleVelocity)
    {
        var pos = ConsumeSpawnPos();
        var bumper = CreateBumper(enemyPrefab, pos, UnityEngine.Random.Range(0, 360));
        aliveBumpers.Add(bumper);   
        var enemy = bumper.GetComponent<Enemy>();
        enemy.PauseBot();
        enemy.SetSteeringForce(UnityEngine.Random.Range(minForce, maxForce), angleVelocity);
        enemies.Add(enemy);              
    }

    private Vector3 ConsumeSpawnPos()
    {
        // Takes a random remaining position and removes it, so no two bumpers share a spawn point.
        // A round can hold at most as many bumpers as positions found.
        int i = UnityEngine.Random.Range(0, nextSpawnPositions.Count);
        var pos = nextSpawnPositions[i];
        nextSpawnPositions.RemoveAt(i);
        return pos;
    }

    public void ResumeAllBumpers()
    {
        foreach (var bumper in aliveBumpers) {
            // Unity's null check skips bumpers already destroyed.
            if (bumper) {
                bumper.Resume();
            }
        }

        foreach (var enemy in enemies) {
            if (enemy) {
                enemy.StartBot();
            }
        }
    }

    private Bumper CreateBumper(GameObject prefab, Vector3 position, float direction)
    {
        var bumperObject = Instantiate(prefab, position, Quaternion.identity);
        // Keeps the world position while parenting, so the spawn point is preserved.
        bumperObject.transform.SetParent(this.transform, true);
        var bumper = bumperObject.GetComponent<Bumper>();
        var vehicle = bumperObject.GetComponent<Vehicle>();
        // The heading is a whole number of degrees from 0 to 359, because the integer Random.Range
        // excludes its upper bound.
        vehicle.SetDirectionAndUpdateRotation(direction);
        bumper.Stop();
        bumper.OnKilled += OnBumperKilled;
        return bumper;
    }

    private void OnBumperKilled(Bumper bumper)
    {
        bumper.OnKilled -= OnBumperKilled;
        aliveBumpers.Remove(bumper);

        // With one bumper left the round has a survivor, and it is halted in place.
        if (aliveBumpers.Count == 1) {
            aliveBumpers[0].Freeze();
        }
    }

    public int GetBumperCount()
    {
        int result = 0;
        if (aliveBumpers == null) { return result; }

        foreach (var go in aliveBumpers) {
            // Counts only entries that Unity still treats as alive.
            if (go != null) {
                result++;
            }
        }

        return result;
    }

}
