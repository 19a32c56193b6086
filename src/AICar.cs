/*
 * Drives an AI traffic car and decides its route at crossing nodes. Each frame it moves its
 * rigidbody along -forward unless a red light it entered is still red or a car is close ahead. The
 * car-ahead check runs in FixedUpdate and is read in Update. Entering an AINode trigger may pick a
 * new random direction, with a limit on turns taken within one crossing. Hitting any
 * CarCollisionObject explodes the car and turns this script off.
 */
using ProGrids;
using UnityEngine;

[RequireComponent(typeof(Car))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(AICarExplosion))]
[RequireComponent(typeof(CarCollisionObject))]
public class AICar : MonoBehaviour {
    /// <summary>
    /// Counts turns taken within the current crossing and is reset when a node of another crossing,
    /// or of none, is entered.
    /// </summary>
    private int noOfTurns;
    /// <summary>
    /// Instance ID of the crossing of the last node entered, or 0 for a node without a parent
    /// crossing.
    /// </summary>
    private int lastCrossingID;

    private float carSpeed = 0.35f;
    private float _updateMod = 52;
    private float distanceToNextCar = 8.0f;
    private float maxNoOfTurns = 1;
    
    /// <summary>
    /// Flipped on every miss, so the ray is cast only every second physics step. After a hit it
    /// stays set, so the ray is cast again on the next step.
    /// </summary>
    private bool doCheckForCar;
    private bool _isCarInFront;
    private AICarExplosion carExplosion;
    /// <summary>
    /// Set only if the light is red on entry and cleared in FixedUpdate once it turns green; while
    /// it is set, Update doesn't move the car.
    /// </summary>
    private TrafficLight redLight = null;
    private Rigidbody rb = null;
    private CarCollisionObject carCollisionComponent;

    private Car _car;
    public Car Car
    {
        get { return _car; }
    }    

    void Awake() {
        _car = GetComponent<Car>();
        rb = GetComponent<Rigidbody>();
        carExplosion = GetComponent<AICarExplosion>();
        carCollisionComponent = GetComponent<CarCollisionObject>();
    }

    private void OnTriggerEnter(Collider other) {
        TrafficLight trafficLight = other.GetComponent<TrafficLight>();

        if (trafficLight != null) {
            if (trafficLight.State == TrafficLight.LightState.Red) {
                redLight = trafficLight;
            }
        }
        else {
            AINode crossing = other.GetComponent<AINode>();
            if (crossing != null) {
                // ID 0 means the node has no crossing, so its turns are never carried over from
                // earlier nodes.
                if (crossing.ParentCrossingID != lastCrossingID || crossing.ParentCrossingID == 0) {
                    noOfTurns = 0;
                }

                // The turn limit is the crossing's own.
                if (crossing.ParentCrossing != null) {
                    maxNoOfTurns = crossing.ParentCrossing.MaxNumberOfTurns;
                }

                int idx = Random.Range(0, crossing.Directions.Length);
                Vector3 newDir = crossing.TransformedDirection(crossing.Directions[idx]);
                // With MaxNumberOfTurns 2, the first node of a crossing resets the count and
                // doesn't increment it. Later nodes raise it 0→1→2→3, and turns are refused once
                // it is 3. A node with a single direction is always taken.
                if ((newDir != transform.forward && noOfTurns <= maxNoOfTurns)
                    || crossing.Directions.Length == 1) {
                    // Snaps x and z to the node centre, keeping the car's height, so the new
                    // heading starts on the node.
                    transform.position = new Vector3(crossing.transform.position.x, transform.position.y,
                        crossing.transform.position.z);
                    // Makes forward point away from newDir, so moving along -forward follows
                    // newDir.
                    transform.LookAt(transform.position - newDir);
                    if (crossing.ParentCrossingID == lastCrossingID && crossing.ParentCrossingID != 0) {
                        noOfTurns++;
                    }
                }

                lastCrossingID = crossing.ParentCrossingID;
            }
        }
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position + transform.up, transform.position + transform.up + (-transform.forward * 5));
    }

    void Update() {
        if (!_isCarInFront && redLight == null) {
            moveStraight(carSpeed);
        }
    }

    private void FixedUpdate()
    {
        _isCarInFront = IsCarInFront(distanceToNextCar);

        if (redLight != null && redLight.State == TrafficLight.LightState.Green) {
            redLight = null;
        }
    }

    void OnCollisionEnter(Collision collision) {
        CarCollisionObject collisionObject = collision.collider.GetComponent<CarCollisionObject>();

        if (collisionObject != null) {
            carExplosion.Explode();
            // Turning the script off stops Update from moving the car while Explode destroys its
            // gameObject.
            enabled = false;
            carCollisionComponent.enabled = false;
        }
    }

    void moveStraight(float speed) {
        // 0.35 × 52 gives 18.2 units per second once scaled by Time.deltaTime.
        float nspeed = speed * _updateMod;
        rb.MovePosition(transform.position - transform.forward * nspeed * Time.deltaTime);
    }

    bool IsCarInFront(float dist) {
        if (doCheckForCar) {
            RaycastHit hit;
            // Cast from 2 units above the car along its travel direction. Only the first collider
            // hit is tested.
            if (Physics.Raycast(transform.position + transform.up * 2.0f, -transform.forward, out hit)) {
                if (hit.collider.tag.Equals("Car") || hit.collider.gameObject.name.Equals("PassingBox")) {
                   if (hit.distance <= dist) {
                       return true;
                   }
                }
            }
            doCheckForCar = !doCheckForCar; 
        }
        else {
            doCheckForCar = !doCheckForCar;
        }     

        return false;
    }
}
