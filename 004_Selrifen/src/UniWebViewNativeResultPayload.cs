/*
 * Serializable plain record of a result's identifier, code and data strings.
 */
using System;
using UnityEngine;
using AOT;

[Serializable]
public class UniWebViewNativeResultPayload {
    public string identifier;
    public string resultCode;
    public string data;
}
