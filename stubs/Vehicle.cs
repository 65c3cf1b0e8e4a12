// Stand-in for the vehicle physics asset: plain components, no physics. The car controller keeps
// its throttle and brake and prints each change; the camera controller steps through its views.
using UnityEngine;
using UnityEngine.UI;

public class CarDynamics : MonoBehaviour {
	public enum SteeringController { TOUCH, TILT }

	public SteeringController CurSteeringControl;
}

public class MobileCarController : MonoBehaviour {
	public CarDynamics.SteeringController CurSteering;
	public Toggle ReverseToggle;
	public float throttle, brake;

	// The throttle goes backwards while the reverse toggle is on.
	public void OnThrottlePointerDown () => Set (ref throttle, "throttle", ReverseToggle.isOn ? -1 : 1);

	public void OnThrottlePointerUp () => Set (ref throttle, "throttle", 0);

	public void OnBrakePointerDown () => Set (ref brake, "brake", 1);

	public void OnBrakePointerUp () => Set (ref brake, "brake", 0);

	static void Set (ref float input, string name, float value) {
		input = value;
		Console.WriteLine (name + " " + value);
	}
}

public class SteeringWheelController : MonoBehaviour {
	public void InitControl () => Console.WriteLine ("steering wheel control on");
}

public class AerodynamicResistance : MonoBehaviour {
	public float dragForce;
}

public class CarCamerasController : MonoBehaviour {
	readonly string[] views = { "chase", "driver", "top" };
	int current;

	public void ChangeCamera () {
		current = (current + 1) % views.Length;
		Console.WriteLine ("camera: " + views[current]);
	}
}
