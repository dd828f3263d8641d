using UnityEngine;

/// <summary>
/// Hands the player's controls to the car: Horizontal steers, Vertical accelerates above 0 and
/// brakes below it.
/// </summary>
public class InputProcessor : MonoBehaviour {
    /// <summary>
    /// Returns the brake-release flag: false while the brake is held; on the first frame after it
    /// is let go the brake input is cleared once and the flag turns true.
    /// </summary>
    public bool processInput(CarControl car, bool useAccelerometer, bool brakeRelease) {
        float vertical = Input.GetAxis("Vertical");
        car.steerInput = Input.GetAxis("Horizontal");
        car.motorInput = Mathf.Max(vertical, 0f);

        if(vertical < 0) {
            car.brakeInput = -vertical;
            return false;
        }
        if(!brakeRelease) {
            car.brakeInput = 0;
        }
        return true;
    }
}
