using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class AICarExplosion : MonoBehaviour {
    public GameObject CarExplosion;
    public float ExplosionTime = 1;

    /// <summary>
    /// Spawns the effect, removes it after ExplosionTime seconds, and destroys this car.
    /// </summary>
    public void Explode() {
        GameObject explosion = Instantiate(CarExplosion, transform.position, transform.rotation) as GameObject;
        Destroy(explosion, ExplosionTime);
        Destroy(gameObject);
    }
}
