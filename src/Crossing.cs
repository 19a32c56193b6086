/*
 * Alternates two groups of traffic lights so that one is green while the other is red. Group One
 * starts green. The switch comes after 4 or 5 seconds, redrawn each time. MaxNumberOfTurns is read
 * by AI cars as the turn limit at this crossing.
 */
using UnityEngine;

public class Crossing : MonoBehaviour {
    public TrafficLight[] One;
    public TrafficLight[] Two;
    public int MaxNumberOfTurns = 2;

    private bool isOneActive = true;    
    private float switchTime = 5;
    private float elapsedswitchTime;
    
    void Start() {
        activateOne();
        // With int arguments Random.Range excludes the upper bound, so this yields 4 or 5, never
        // 6.
        switchTime = Random.Range(4, 6);
    }

    void Update() {
        elapsedswitchTime += Time.deltaTime;
        if (elapsedswitchTime >= switchTime) {
            // Resetting to zero rather than subtracting drops any overshoot from the last frame.
            elapsedswitchTime = 0.0f;
            switchTime = Random.Range(4, 6);
            if (isOneActive) {
                activateTwo();
            }
            else {
                activateOne();
            }
        }
    }

    void activateOne() {
        foreach (var light in One) {
            light.State = TrafficLight.LightState.Green;
        }

        foreach (var light in Two) {
            light.State = TrafficLight.LightState.Red;
        }

        isOneActive = true;
    }

    void activateTwo() {
        foreach (var light in One) {
            light.State = TrafficLight.LightState.Red;
        }

        foreach (var light in Two) {
            light.State = TrafficLight.LightState.Green;
        }

        isOneActive = false;
    }
}
