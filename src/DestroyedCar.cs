/*
 * Turns a wreck into an explosion when any object carrying a Car component collides with it.
 */
using UnityEngine;

[RequireComponent(typeof(AICarExplosion))]
public class DestroyedCar : MonoBehaviour {
    private AICarExplosion _explosion;

    private void Awake()
    {
        _explosion = GetComponent<AICarExplosion>();
    }

    void OnCollisionEnter(Collision collision) {
        Car car = collision.gameObject.GetComponent<Car>();

        if (car != null) {
            _explosion.Explode();
            Destroy(gameObject);
        }

    }
}
