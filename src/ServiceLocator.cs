using System.Collections.Generic;
using UnityEngine;

public static class ServiceLocator
{
    private static readonly Dictionary<System.Type, Object> services = new Dictionary<System.Type, Object>();

    public static T GetService<T>() where T : Object
    {
        // A remembered object that was destroyed (a new scene) is looked up again.
        if (services.TryGetValue(typeof(T), out var service) && service)
            return (T)service;

        var found = Object.FindObjectOfType<T>();
        services[typeof(T)] = found;
        return found;
    }
}
