/*
 * Drives a police car that chases the level's player car with a NavMeshAgent and registers itself
 * with the Level's cop count. Without a player it deregisters and destroys itself in Awake. It is
 * removed when the player car starts blinking. It explodes on hitting a CarCollisionObject, unless
 * that object is another AI car or cop.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(AICarExplosion))]
[RequireComponent(typeof(NavMeshAgent))]
public class CopAI : MonoBehaviour {
    private NavMeshAgent _navAgent;
    private PlayerCar _playerCar;
    private AICarExplosion _carExplosion;
    private Level _level;

    void Awake () {
		_level = Level.SelfLevel;
		_navAgent = GetComponent<NavMeshAgent>();
		_carExplosion = GetComponent<AICarExplosion>();

        _playerCar = _level.PlayerCar;
        
        if (_playerCar == null)
        {
            _level.DeregisterCop();
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        _level.RegisterCop();
    }

    void Update () {
	    if (_playerCar.IsActive) {
		    // A new destination is requested only once the current path is complete or invalid,
		    // not every frame.
		    if (_navAgent.pathStatus == NavMeshPathStatus.PathComplete || _navAgent.pathStatus == NavMeshPathStatus.PathInvalid) {
			    _navAgent.SetDestination(_playerCar.transform.position);
		    }
	    }

        if (_playerCar.CarComp.IsBlinking)
        {
            _level.DeregisterCop();
            Destroy(gameObject);
        }
    }

	void OnCollisionEnter(Collision collision) {
		// Ramming the player plays the explosion sound and disables the player car, but the cop
		// then carries on with the checks below.
		if (collision.collider.gameObject == _playerCar.gameObject) {
            _playerCar.CarAudio.Explode();
            _playerCar.DisableCar(collision.transform.position);
        }

        AICar aiCar = collision.collider.gameObject.GetComponent<AICar>();
        CopAI cop = collision.collider.gameObject.GetComponent<CopAI>();

        // Traffic and other cops never make the cop explode, even if they carry a
        // CarCollisionObject.
        if (aiCar != null || cop != null)
        {
            return;
        }

		CarCollisionObject collisionObject = collision.collider.gameObject.GetComponent<CarCollisionObject>();

        if (collisionObject != null)
        {            
            _carExplosion.Explode();
            _level.DeregisterCop();
            // Explode already destroys the gameObject; turning the script off stops Update until
            // that happens.
            enabled = false;
        }
    }

    /// <summary>
    /// Reaching the player through the trigger disables the car without any explosion sound.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (other.gameObject == _playerCar.gameObject) {
            _playerCar.DisableCar(transform.position);
        }
    }
}
