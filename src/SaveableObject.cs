using System.Linq;
using PNetJson;
using UnityEngine;

/// <summary>
/// Marks an object of a story scene whose state goes into the saves: whether it is active and
/// where it stands.
/// </summary>
public class SaveableObject : MonoBehaviour
{
    public string ID;

    /// <summary>
    /// Every saveable object of the scene, inactive ones too.
    /// </summary>
    public static SaveableObject[] GetSaveableObjects()
    {
        return Resources.FindObjectsOfTypeAll<SaveableObject>().ToArray();
    }

    /// <summary>
    /// The object's place in the hierarchy, e.g. "Scene/Room/Door".
    /// </summary>
    public string GetPath()
    {
        var path = name;
        for (var parent = transform.parent; parent != null; parent = parent.parent)
            path = parent.name + "/" + path;
        return path;
    }

    public JSONValue GetState()
    {
        var position = transform.position;
        return new JSONObject
        {
            new JOPair("active", gameObject.activeSelf),
            new JOPair("x", position.x),
            new JOPair("y", position.y),
            new JOPair("z", position.z)
        };
    }

    public void SetState(JSONValue state)
    {
        transform.position = new Vector3(state["x"], state["y"], state["z"]);
        gameObject.SetActive(state["active"]);
    }
}
