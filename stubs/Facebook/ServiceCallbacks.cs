// Stand-in for the hidden GameObject the service SDKs (Facebook, Unity IAP, Unity Ads) keep to answer on the main thread: queued callbacks run on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class ServiceCallbacks : MonoBehaviour
{
    static ServiceCallbacks runner;
    List<Action> queue = new List<Action>();

    internal static void Later(Action callback)
    {
        if (!runner)
        {
            var go = new GameObject("ServiceCallbacks");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<ServiceCallbacks>();
        }
        runner.queue.Add(callback);
    }

    void Update()
    {
        var due = queue;
        queue = new List<Action>();
        foreach (var callback in due)
        {
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
