/*
 * Answers proximity queries over the BumperManager's alive bumpers, skipping the asker and
 * destroyed entries. The level filter treats Bigger as a strictly higher level and Smaller as an
 * equal or lower one, so two bumpers of the same level each see the other as Smaller.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(BumperManager))]
public sealed class BumperFinder : MonoBehaviour
{
    private BumperManager bumperManager;
    private List<Bumper> nearBumpers = new List<Bumper>();

    private void Awake()
    {
        bumperManager = GetComponent<BumperManager>();
    }

    public Bumper FindNearestBumper(Bumper me, BumperFindOption option = BumperFindOption.Any)
    {
        var bumpers = bumperManager.AliveBumpers;
        // Bumpers at 9999 units or farther are never chosen; a null result means nothing matched.
        float nearDist = 9999f;
        Bumper nearBumper = null;
        foreach (var other in bumpers) {
            if (other == me || other == null) { continue; }
            
            // Distance is full 3D, so height differences count too.
            float dist = (other.transform.position - me.transform.position).magnitude;
            bool isOptionMatched = compareBumpers(me, other, option);
            if (isOptionMatched && nearDist > dist) {
                nearDist = dist;
                nearBumper = other;
            }
        }
           
        return nearBumper;  
    }

    public List<Bumper> FindNearBumpers(Bumper me, float closeDistance, BumperFindOption option = BumperFindOption.Any)
    {
        var bumpers = bumperManager.AliveBumpers;
        // One list is reused by every call, so a returned list is overwritten by the next query
        // and should not be kept.
        nearBumpers.Clear();
        foreach (var other in bumpers) {
            if (other == me || other == null) { continue; }
            
            float dist = (other.transform.position - me.transform.position).magnitude;
            if (dist > closeDistance) { continue; }

            bool isOptionMatched = compareBumpers(me, other, option);
            if (isOptionMatched) {
                nearBumpers.Add(other);
            }
        }
           
        return nearBumpers;  
    }


    private bool compareBumpers(Bumper me, Bumper other, BumperFindOption option)
    {
        switch (option) {
            case BumperFindOption.Bigger:
                return other.Level > me.Level;
            case BumperFindOption.Smaller:
                return other.Level <= me.Level;
            default :
                return true;
        }
    }

}
