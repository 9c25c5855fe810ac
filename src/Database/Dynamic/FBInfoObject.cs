/*
 * Plain holder for a Facebook user's id, display name and photo URL, with no JSON conversion of
 * its own.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class FBInfoObject 
{
    public string id;
    public string name;
    public string photoURL;

    public FBInfoObject()
    {
        
    }

    public FBInfoObject(string id, string name, string photoURL)
    {
        this.id = id;
        this.name = name;
        this.photoURL = photoURL;
    }
}
