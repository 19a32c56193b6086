using UnityEngine;

/// <summary>
/// Light at a crossing. Crossing switches its State; AICar reads it when it drives into the light.
/// </summary>
public class TrafficLight : MonoBehaviour {
    public enum LightState { Red, Green }

    public LightState State;
}
