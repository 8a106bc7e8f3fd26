// Stand-in for Unity's UNet NetworkBehaviour and its attributes (UnityEngine.Networking): the host sets the flags; no messages travel.
using System;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Set by the host; false unless it says this peer is the server.
        /// </summary>
        public bool isServer { get; set; }

        public short playerControllerId;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientRpcAttribute : Attribute
    {
    }
}
