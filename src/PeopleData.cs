/*
 * Serializable shapes that JsonUtility fills from JSON such as
 * {"people":[{"region":"us","name":"Player"}]}.
 */
using System;

[Serializable]
public sealed class PersonInfo
{
    public string region;
    public string name;
}

[Serializable]
public sealed class PeopleData
{
    public PersonInfo[] people;
}
