// Stand-in for Photon PUN classic's PhotonView, PunRPC, PhotonTargets and the GameObject.GetActive
// extension: an RPC runs the [PunRPC] method on this object's components when its target includes
// this (only) client.
using System;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute
{
}

public static class GameObjectExtensions
{
    public static bool GetActive(this GameObject target)
    {
        return target.activeInHierarchy;
    }
}

public class PhotonView : MonoBehaviour
{
    // Serialized as in PUN, so Instantiate copies them.
    public int viewIdField;
    public int ownerId;

    // As in PUN, an id holds its owner: viewID = ownerId * 1000 + number; owner 0 is a scene view.
    public int viewID
    {
        get { return viewIdField; }
        set { ownerId = value / 1000; viewIdField = value; }
    }

    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID || ownerId == 0 && PhotonNetwork.isMasterClient; }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        bool reachesMe = target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered && (target != PhotonTargets.MasterClient || PhotonNetwork.isMasterClient);
        if (reachesMe || !PhotonNetwork.inRoom)
            ReceiveRemoteRPC(methodName, parameters);
    }

    // Stand-in only (tests): this client receives the RPC as sent by another player of the room.
    public void ReceiveRemoteRPC(string methodName, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogError("RPC \"" + methodName + "\" not sent: RPCs need a room.");
            return;
        }
        bool found = false;
        foreach (MonoBehaviour target in gameObject.GetComponents<MonoBehaviour>())
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                object[] args = null;
                MethodInfo method = Array.Find(type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                    m => m.Name == methodName && m.IsDefined(typeof(PunRPC), false) && (args = Fit(m.GetParameters(), parameters)) != null);
                if (method != null)
                {
                    found = true;
                    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                    break;
                }
            }
        }
        if (!found)
            Debug.LogError("PhotonView " + viewID + " has no [PunRPC] method \"" + methodName + "\" taking these " + parameters.Length + " arguments.");
    }

    // The arguments as the method takes them (an enum may come as its underlying number), or null.
    private static object[] Fit(ParameterInfo[] parameters, object[] values)
    {
        if (parameters.Length != values.Length)
            return null;
        object[] args = new object[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            object value = values[i];
            if (value != null && type.IsEnum && value.GetType() == Enum.GetUnderlyingType(type))
                value = Enum.ToObject(type, value);
            if (value == null ? type.IsValueType : !type.IsInstanceOfType(value))
                return null;
            args[i] = value;
        }
        return args;
    }
}
