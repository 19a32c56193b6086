/*
 * Teleports any non-blinking Car that enters its trigger to the linked Exit portal, offset 3 units
 * left of and 4 below the car. It then sets IsBlinking so the Exit portal's trigger does not send
 * the car straight back. The editor gizmo draws a blue cube.
 */
using UnityEngine;

public class Portal : MonoBehaviour {

    public Portal Exit;

    private void OnTriggerEnter(Collider other)
    {
        Car car = other.GetComponent<Car>();
        if (car != null && !car.IsBlinking)
        {
            car.transform.position = Exit.transform.position + -car.transform.right * 3 + -car.transform.up * 4;
            car.IsBlinking = true;
        }
    }

    private static void destroyAICar(Car car)
    {
        AICar aiCar = car.GetComponent<AICar>();
        if (aiCar != null)
        {
            Destroy(aiCar.gameObject);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawCube(transform.position, Vector3.one * 5);
    }

}
