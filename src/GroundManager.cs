/*
 * Builds the arena for a stage from named map sets, which Awake indexes by name. GenerateGround
 * clears all children, flattens every map of the requested sets into one list and picks one by
 * stage index. It instantiates that map as a child, records its name, and scatters the set's
 * ornament prefabs on free spawn positions. OnStartMove and OnEndMove forward to every GroundMove
 * component under this object. An assigned debug map set overrides the requested names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public sealed class GroundManager : MonoBehaviour
{
    public MapSet debugMapSet;
    public int debugMapIndex;
    
    public MapSet[] mapSets;
    
    private Dictionary<string, MapSet> mapSetDict = new Dictionary<string, MapSet>();
    private List<GroundAndOrnaments> cachedGroundAndOrnaments = new List<GroundAndOrnaments>();
    
    public string CurrentMapName { get; private set; }
    
    private void Awake()
    {
        // Dictionary.Add throws if two map sets share a name.
        foreach (var mapSet in mapSets)
            mapSetDict.Add(mapSet.name, mapSet);
    }

    public void RemoveAllGrounds()
    {
        TransformUtils.RemoveAllChildren(transform);
    }

    public void GenerateGround(List<string> mapSetNames, int stageIndex)
    {
        RemoveAllGrounds();

        var groundAndOrnamentsSet = CreateGroundAndOrnaments(mapSetNames);
        // The index wraps over the combined list: with sets of 3 and 2 maps, stage 7 picks entry 7
        // % 5 = 2, the third map of the first set.
        var groundAndOrnaments = groundAndOrnamentsSet[stageIndex % groundAndOrnamentsSet.Count];
        var ground = Instantiate(groundAndOrnaments.ground);
        ground.transform.SetParent(transform);
        CurrentMapName = groundAndOrnaments.mapName;
        
        GenerateOrnaments(groundAndOrnaments.ornaments);
    }

    public void OnStartMove()
    {
        var moves = GetComponentsInChildren<GroundMove>();
        foreach (var move in moves)
            move.OnStartMove();
    }
    
    public void OnEndMove()
    {
        var moves = GetComponentsInChildren<GroundMove>();
        foreach (var move in moves)
            move.OnEndMove();
    }

    private void GenerateOrnaments(GameObject[] ornaments)
    {
        if (ornaments.Length <= 0)
            return;

        var positions = SpawnCalculator.FindSpawnablePositions();
        // Up to three passes over the ornament list, each placement taking a distinct random spawn
        // position out of the pool. With 2 ornaments and 10 positions, 6 are placed; with only 4
        // positions, placing stops after 4.
        for (var i = 0; i < 3; i++)
        {
            foreach (var ornament in ornaments)
            {
                if (positions.Count <= 0)
                    break;
                
                var randomIndex = UnityEngine.Random.Range(0, positions.Count);
                var position = positions[randomIndex];
                positions.RemoveAt(randomIndex);
                
                var randomYRotation = Quaternion.Euler(-90, 0, UnityEngine.Random.Range(0, 360));
                var go = Instantiate(ornament, position + new Vector3(0, -2.5f, 0), randomYRotation);
                go.transform.SetParent(transform);
            }
        }
    }

    private List<GroundAndOrnaments> CreateGroundAndOrnaments(List<string> mapSetNames)
    {
        // The returned list is this cached field, so its contents are replaced by the next call.
        cachedGroundAndOrnaments.Clear();
        if (debugMapSet)
        {
            var mapObject = debugMapSet.maps[debugMapIndex];
            var g = new GroundAndOrnaments()
            {
                mapName = debugMapSet.name + debugMapIndex,
                ground = mapObject,
                ornaments = debugMapSet.ornaments
            };
            cachedGroundAndOrnaments.Add(g);
            return cachedGroundAndOrnaments;
        }

        foreach (var mapSetName in mapSetNames)
        {
            MapSet mapSet;
            if (mapSetDict.TryGetValue(mapSetName, out mapSet))
                _AddGroundAndOrnaments(mapSet, cachedGroundAndOrnaments);
        }

        // Unknown names are skipped; if none matched, every map of the first map set is used.
        if (cachedGroundAndOrnaments.Count <= 0)
            _AddGroundAndOrnaments(mapSets[0], cachedGroundAndOrnaments);
        
        return cachedGroundAndOrnaments;
    }

    private static void _AddGroundAndOrnaments(MapSet mapSet, List<GroundAndOrnaments> result)
    {
        for (var i = 0; i < mapSet.maps.Length; i++)
        {
            var mapObject = mapSet.maps[i];
            var g = new GroundAndOrnaments()
            {
                mapName = mapSet.name + i,
                ground = mapObject,
                ornaments = mapSet.ornaments
            };
            result.Add(g);
        }
    }
}
