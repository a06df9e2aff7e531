/*
 * Loads a list of people once from a JSON text asset and deals them out at random without repeats.
 * ResetPeople refills the pool from the full list. Before the first reset, and after every person
 * has been taken, GetRandomPerson returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class PeopleManager : MonoBehaviour
{
    public TextAsset peopleJson;
    
    private PersonInfo[] people;
    private List<PersonInfo> availablePersons = new List<PersonInfo>();

    private void Awake()
    {
        var peopleData = JsonUtility.FromJson<PeopleData>(peopleJson.text);
        people = peopleData.people;
    }

    public void ResetPeople()
    {
        availablePersons.Clear();
        availablePersons.AddRange(people);
    }

    public PersonInfo GetRandomPerson()
    {
        if (availablePersons.Count <= 0)
            return null;
            
        var index = Random.Range(0, availablePersons.Count);
        var personInfo = availablePersons[index];
        availablePersons.RemoveAt(index);
        return personInfo;
    }
}
