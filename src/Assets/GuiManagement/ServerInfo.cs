/*
 * Attaches a string and integer pair to a GameObject as a public field.
 */
using System;
using UnityEngine;

public class ServerInfo : MonoBehaviour {
    public Tuple<string, int> info;
}
