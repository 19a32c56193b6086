/*
 * DisableCollision turns this component off and, if AfterLifeEffect is set, spawns that effect at
 * this position with the prefab's own rotation.
 */
using UnityEngine;

public class CarCollisionObject : MonoBehaviour {
    public GameObject AfterLifeEffect;
    public bool IsDeadly = true;

    public void DisableCollision() {
        enabled = false;
        if (AfterLifeEffect != null) {
            Instantiate(AfterLifeEffect, transform.position, AfterLifeEffect.transform.rotation);
        }
    }
}
