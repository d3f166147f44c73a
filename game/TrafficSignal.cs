/*
 * Runs the signal through a timed loop with Invoke: red for delay seconds at start, then green for
 * 3 seconds, yellow for 1 and red for redLightTimer before green again. After each sprite change,
 * UpdateTrafficLight sets the object's layer to match the sprite now shown.
 */
using UnityEngine;

public class TrafficSignal : MonoBehaviour {
    private tk2dSprite trafficLight;

    [HideInInspector]
    public int delay;

    [HideInInspector]
    public int redLightTimer;

    void Start () {
        enabled = true;
        trafficLight = gameObject.GetComponent<tk2dSprite>();
        trafficLight.SetSprite("Red");
        UpdateTrafficLight();
        // delay is read only here, so changing it later does not shift the running cycle, while
        // redLightTimer is read again on every red phase.
        Invoke("SetGreenLight", delay);
    }

    void SetGreenLight() {
        trafficLight.SetSprite("Green");
        UpdateTrafficLight();
        Invoke("SetYellowLight",3);
    }

    void SetYellowLight() {
        trafficLight.SetSprite("Yellow");
        UpdateTrafficLight();
        Invoke("SetRedLight",1);
    }

    void SetRedLight() {
        trafficLight.SetSprite("Red");
        UpdateTrafficLight();
        Invoke("SetGreenLight", redLightTimer);
    }

    void UpdateTrafficLight() {
        // If the first sprite in Red then we're in StopMode
        if(trafficLight.spriteId == 0) {
            trafficLight.gameObject.layer = 0;
        } else {
            trafficLight.gameObject.layer = 13;
        }
    }

}
