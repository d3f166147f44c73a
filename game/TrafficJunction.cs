/*
 * Staggers its signals by 5 seconds each, gives a 15-second red timer when there are exactly three
 * signals and 20 otherwise, then disables itself.
 */
using UnityEngine;

public class TrafficJunction : MonoBehaviour {
	#region Variables
	public TrafficSignal[] trafficSignals;
	#endregion
	void Awake() {
		for(int i = 0 ; i < trafficSignals.Length ; i++ ) {
			if(trafficSignals.Length == 3) {
				trafficSignals[i].delay = i*5;
				trafficSignals[i].redLightTimer = 15;
			} else {
				trafficSignals[i].delay = i*5;
				trafficSignals[i].redLightTimer = 20;
			}
		}
		
		this.enabled = false;
	}
}
