using UnityEngine;

/// <summary>
/// Place where Level lets AI cars enter the map.
/// </summary>
public class SpawnPoint : MonoBehaviour {

    public void SpawnCar(GameObject template)
    {
        GameObject car = Instantiate(template, transform.position, transform.rotation) as GameObject;
        car.transform.SetParent(GameObject.Find("DynamicGroup").transform);
    }
}
