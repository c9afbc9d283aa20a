// Stands in for Photon PUN classic and its ExitGames Hashtable: one client in one room. An RPC to All
// runs the [PunRPC] method on this client at once; to Others it reaches no one here and prints a
// line. The own views send their state every 0.1 s, to no one; what other clients send arrives
// through the host (Receive, Serialize).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}

public enum PhotonTargets { All, Others }

public class PunRPC : Attribute
{
}

public class PhotonMessageInfo
{
    public PhotonPlayer sender;
}

public class PhotonPlayer
{
    public int ID;
    public string name;
    public Hashtable customProperties = new Hashtable();

    public PhotonPlayer(int id, string name)
    {
        ID = id;
        this.name = name;
    }

    public override string ToString()
    {
        return name;
    }

    public bool isLocal
    {
        get { return this == PhotonNetwork.player; }
    }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        foreach (KeyValuePair<object, object> p in propertiesToSet.ToArray())
        {
            // A null value is kept as an entry here, whereas PUN removes a property set to null
            // and also sends the change to the room.
            customProperties[p.Key] = p.Value;
        }
    }

    public static PhotonPlayer Find(int id)
    {
        return PhotonNetwork.otherPlayers.Prepend(PhotonNetwork.player).FirstOrDefault(p => p.ID == id);
    }
}

public static class PhotonNetwork
{
    public static PhotonPlayer player = new PhotonPlayer(1, "Player");
    public static List<PhotonPlayer> otherPlayers = new List<PhotonPlayer>();

    public static string playerName
    {
        get { return player.name; }
        set { player.name = value; }
    }
}

public class PhotonStream
{
    public readonly bool isWriting;
    readonly List<object> data;

    public PhotonStream(bool write, params object[] values)
    {
        isWriting = write;
        data = values.ToList();
    }

    public void SendNext(object obj)
    {
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        object next = data[0];
        data.RemoveAt(0);
        return next;
    }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public PhotonPlayer owner;
    float nextSend;

    public bool isMine
    {
        get { return owner == PhotonNetwork.player; }
    }

    public static PhotonView Find(int viewID)
    {
        return Array.Find(FindObjectsOfType<PhotonView>(), v => v.viewID == viewID);
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.Others)
        {
            Debug.Log("RPC " + methodName + "(" + string.Join(", ", parameters) + ") sent to the others");
            return;
        }
        foreach (UnityEngine.MonoBehaviour b in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ParameterInfo[] p = m.GetParameters();
                // The appended info carries only the sender, which is always the local player
                // here; PUN's PhotonMessageInfo also carries a timestamp and the view.
                object[] args = p.Length == parameters.Length + 1 && p[p.Length - 1].ParameterType == typeof(PhotonMessageInfo)
                    ? parameters.Append(new PhotonMessageInfo { sender = PhotonNetwork.player }).ToArray() : parameters;
                if (m.Name == methodName && m.IsDefined(typeof(PunRPC)) && p.Length == args.Length)
                {
                    m.Invoke(b, args);
                }
            }
        }
    }

    // Hands the stream to the observed scripts: written by the own view, read when an owner's state
    // arrives.
    public void Serialize(PhotonStream stream)
    {
        foreach (UnityEngine.MonoBehaviour b in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            // Every script on the object that has an OnPhotonSerializeView method is called,
            // whether or not the view observes it; PUN calls only the view's observed components.
            MethodInfo m = b.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
            {
                m.Invoke(b, new object[] { stream, new PhotonMessageInfo { sender = owner } });
            }
        }
    }

    void Update()
    {
        if (isMine && Time.time >= nextSend)
        {
            nextSend = Time.time + 0.1f;
            Serialize(new PhotonStream(true));
        }
    }
}
