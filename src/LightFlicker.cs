/*
 * Switches this object's Light on or off every FlickerTime seconds of scaled game time, so one
 * full on-off cycle takes twice that.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour
{

    private float elapsedFlickerTime;
    public float FlickerTime = 1.0f;

    private Light lightComponent;

    void Awake()
    {
        lightComponent = GetComponent<Light>();
    }

    void Update()
    {
        elapsedFlickerTime += Time.deltaTime;

        if (elapsedFlickerTime >= FlickerTime)
        {
            elapsedFlickerTime = 0f;
            lightComponent.enabled = !lightComponent.enabled;
        }
    }

}
